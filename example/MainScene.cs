// The Main (map) scene: only what MapScript, DetailPanelScript, the shop and list scripts, Character, Starter, Survivor
// and MyMainSound look up or bind. Regions lie on a plain grid, 500 by 600 units apart, inside the camera's clamp.
using System.Collections.Generic;
using UnityEngine;

public static class MainScene
{
	public static void Register() { Engine.RegisterScene("Main", Build); }

	/// <summary>
	/// Regions are numbered from 1 and laid eight to a row by integer arithmetic: i = 1 gives
	/// (-2800, 2200), i = 9 starts the second row at (-2800, 1600), and i = 47 gives (46 % 8 = 6 →
	/// 200, 46 / 8 = 5 → -800).
	/// </summary>
	public static Vector3 RegionPosition(int i) { return new Vector3(-2800f + (i - 1) % 8 * 500f, 2200f - (i - 1) / 8 * 600f, 0f); }

	static void Build()
	{
		// Prefabs runs before anything else is built, so Star_Desp, Rank_Desp and both ad icons
		// are registered before any of this scene's components exist.
		Prefabs();

		GameObject mapGO = Make.Obj("Map");
		MapScript map = mapGO.AddComponent<MapScript>();
		Make.Obj("MainController").AddComponent<Survivor>();
		map.mySound = Make.Sound();
		Make.Obj("GoogleIABEventListener").AddComponent<GoogleIABEventListener>();
		Make.Obj("Starter").AddComponent<Starter>();
		GameObject cam = Make.Obj("Main Camera", null, 0, 0, -100);
		cam.tag = "MainCamera";
		// The map camera's orthographic size is 400 against the game scene's 5, since the map is
		// laid out in units of hundreds.
		cam.AddComponent<Camera>().orthographicSize = 400f;

		map.map = new List<GameObject>();
		map.fig = new List<GameObject>();
		// Each region i adds objects named prNN, prNNfig, prNNi1 to prNNi3 and prNNa, with NN two
		// digits; map.map and map.fig get one entry per region, so region i is at index i - 1.
		for (int i = 1; i <= 47; i++)
		{
			Vector3 p = RegionPosition(i);
			string no = i.ToString("00");
			GameObject region = Make.Obj("pr" + no, mapGO, p.x, p.y, 1f);
			// The region sprite sits at z 1, behind its fig and item sprites at z 0.
			region.tag = "Pref";
			region.AddComponent<SpriteRenderer>();
			// A 400 by 400 collider is smaller than the 500 by 600 grid step, so neighbouring
			// regions' colliders never overlap.
			region.AddComponent<BoxCollider2D>().size = new Vector2(400f, 400f);
			map.map.Add(region);
			GameObject fig = Make.Obj("pr" + no + "fig", mapGO, p.x, p.y + 100f, 0f);
			fig.AddComponent<SpriteRenderer>();
			map.fig.Add(fig);
			// The three item objects share one point 100 below the region and go into no list, so
			// only their names reach them.
			for (int m = 1; m <= 3; m++) Make.Obj("pr" + no + "i" + m, mapGO, p.x, p.y - 100f, 0f).AddComponent<SpriteRenderer>();
			Make.Obj("pr" + no + "a", mapGO, p.x, p.y, 0f);
		}

		GameObject charaRoot = Make.Obj("CharaRoot");
		GameObject charaGO = Make.Obj("Chara", charaRoot);
		map.chara = charaGO.AddComponent<Character>();
		charaGO.AddComponent<Animator>();
		Make.Obj("body", charaGO).AddComponent<SpriteRenderer>();

		GameObject ui = Make.Obj("Panel", Make.UIRoot());
		ui.AddComponent<ScalePanelScript>();
		map.dispMoney = Make.Label("Money", ui);
		map.dispStamina = Make.Label("Stamina", ui);
		map.staminaSlider = Make.Obj("StaminaSlider", ui).AddComponent<UISlider>();
		map.musicBtn = Make.Button("MusicBtn", ui);
		map.seBtn = Make.Button("SeBtn", ui);
		// Hidden deactivates the object and returns it, so a panel can be built hidden in one
		// expression.
		map.help = Make.Hidden(Make.Obj("Help", ui));
		Make.Label("HelpText", map.help, "ヘルプ");
		map.detailPanelGO = DetailPanel(ui);

		map.ItemShop = Make.Hidden(Make.Obj("ItemShop", ui));
		// One ItemMoney label is shared by all eleven tiles through their dispMoney.
		UILabel itemMoney = Make.Label("ItemMoney", map.ItemShop);
		for (int i = 0; i < 11; i++)
		{
			GameObject tile = Make.Obj("Item" + (i + 1).ToString("00"), map.ItemShop);
			DisplayItemScript d = tile.AddComponent<DisplayItemScript>();
			// itemId counts from 0 while the name counts from 1: i = 0 gives Item01 with itemId 0.
			d.itemId = i;
			d.dispMoney = itemMoney;
			Make.Label("Title", tile);
			Make.Label("Desc", tile);
			Make.Sprite("Image", Make.Sprite("ImageOuter", tile).gameObject);
			Make.Label("Num", tile);
			GameObject b = Make.Button("Btn", tile);
			Make.Label("Price", b);
		}

		map.BornShop = Make.Hidden(Make.Obj("BornShop", ui));
		// The bone shop works like the item shop, with six tiles sharing BoneMoney, but its names
		// Bone1 to Bone6 have no padding.
		UILabel boneMoney = Make.Label("BoneMoney", map.BornShop);
		for (int i = 0; i < 6; i++)
		{
			GameObject tile = Make.Obj("Bone" + (i + 1), map.BornShop);
			DisplayBornScript d = tile.AddComponent<DisplayBornScript>();
			d.buyId = i;
			d.dispMoney = boneMoney;
			GameObject b = Make.Button("Btn", tile);
			Make.Label("Num", b);
			Make.Label("Price", b);
			Make.Label("Txt", b);
		}

		map.StarList = Make.Hidden(Make.Obj("StarList", ui));
		Make.Obj("StarListGrid", map.StarList).AddComponent<UIGrid>();

		map.CollectionList = Make.Hidden(Make.Obj("CollectionList", ui));
		DisplayProductListScript products = map.CollectionList.AddComponent<DisplayProductListScript>();
		// The product camera sits at y 8000, far above the region grid, whose highest row is at y
		// 2200, and starts disabled.
		GameObject productCam = Make.Obj("ProductCamera", null, 0, 8000, -10);
		products.productCamera = productCam.AddComponent<Camera>();
		products.productCamera.enabled = false;
		products.title = Make.Label("CollectionTitle", map.CollectionList);
		products.productTitle = Make.Label("ProductTitle", map.CollectionList);
		products.productDesc = Make.Label("ProductDesc", map.CollectionList);

		map.RankingList = Make.Hidden(Make.Obj("RankingList", ui));
		DisplayRankingScript ranking = map.RankingList.AddComponent<DisplayRankingScript>();
		ranking.rankingTitle = Make.Label("RankingTitle", map.RankingList);
		GameObject grid = Make.Obj("RankListGrid", map.RankingList);
		grid.AddComponent<UIGrid>();
		ranking.rankDesps = new GameObject[3];
		for (int i = 1; i <= 3; i++)
		{
			// Each row is built by RankRow, renamed Rank_Desp1 to Rank_Desp3, and its "no" label
			// gets ToString("000"), so i = 1 shows No.001.
			ranking.rankDesps[i - 1] = RankRow(grid);
			ranking.rankDesps[i - 1].name = "Rank_Desp" + i;
			// transform.Find("no") resolves the direct child that RankRow made under that name;
			// renaming that label in RankRow breaks this lookup.
			ranking.rankDesps[i - 1].transform.Find("no").GetComponent<UILabel>().text = "No." + i.ToString("000");
		}
	}

	/// <summary>
	/// RankRow serves both the three rows here and the Rank_Desp prefab, where it is called with a
	/// null parent.
	/// </summary>
	static GameObject RankRow(GameObject parent)
	{
		GameObject row = Make.Obj("Rank_Desp", parent);
		Make.Label("no", row);
		Make.Label("name", row);
		Make.Label("score", row);
		return row;
	}

	static void Prefabs()
	{
		GameObject star = Make.Obj("Star_Desp");
		GameObject bg = Make.Obj("Bg", star);
		Make.Label("Pref", bg);
		for (int d = 0; d < 3; d++)
			for (int s = 0; s < 3; s++) Make.Sprite("Star" + d + s, bg);
		Engine.RegisterPrefab("Star_Desp", star);
		Engine.RegisterPrefab("Rank_Desp", RankRow(null));
		GameObject nend = Make.Obj("NendAdIcon");
		nend.AddComponent<NendAdIcon>();
		Engine.RegisterPrefab("NendAdIcon", nend);
		GameObject nendPad = Make.Obj("NendAdIconPad");
		nendPad.AddComponent<NendAdIcon>();
		Engine.RegisterPrefab("NendAdIconPad", nendPad);
	}

	static GameObject DetailPanel(GameObject ui)
	{
		GameObject go = Make.Obj("DetailPanel", ui);
		DetailPanelScript d = go.AddComponent<DetailPanelScript>();
		TweenPosition tween = go.AddComponent<TweenPosition>();
		// The tween runs on x from 1200 to 300, and the panel is placed at the from end so it
		// starts where the tween begins.
		tween.from = new Vector3(1200f, 0f, 0f);
		tween.to = new Vector3(300f, 0f, 0f);
		tween.enabled = false;
		go.transform.localPosition = tween.from;
		d.pr_name = Make.Label("PrefName", go).gameObject;
		d.pr_caption = Make.Label("PrefCaption", go).gameObject;
		d.pr_form = Make.Sprite("PrefForm", go).gameObject;
		d.pr_mark = Make.Sprite("PrefMark", go).gameObject;
		d.type1 = Make.Obj("type1", go);
		// Only type1 is shown at first; type2 and type3 start hidden.
		d.type2 = Make.Hidden(Make.Obj("type2", go));
		d.type3 = Make.Hidden(Make.Obj("type3", go));
		d.type2Label = Make.Label("Type2Label", d.type2, "スタミナが足りません。\nボーンを購入しますか？");
		d.type3Label = Make.Label("Type3Label", d.type3);
		UISprite[] stars = new UISprite[9];
		UILabel[] stamina = new UILabel[3];
		// Stars are stored row by row at r * 3 + s: r = 1 (2normal), s = 2 gives index 5, bound to
		// star23, so starRS holds row R and star S, both counted from 1.
		string[] rows = { "1easy", "2normal", "3hard" };
		for (int r = 0; r < 3; r++)
		{
			GameObject row = Make.Obj(rows[r], d.type1);
			for (int s = 0; s < 3; s++) stars[r * 3 + s] = Make.Sprite("Star" + (s + 1), row);
			stamina[r] = Make.Label("Stamina", row);
		}
		d.star11 = stars[0]; d.star12 = stars[1]; d.star13 = stars[2];
		d.star21 = stars[3]; d.star22 = stars[4]; d.star23 = stars[5];
		d.star31 = stars[6]; d.star32 = stars[7]; d.star33 = stars[8];
		d.staminaLabel1 = stamina[0]; d.staminaLabel2 = stamina[1]; d.staminaLabel3 = stamina[2];
		return go;
	}
}
