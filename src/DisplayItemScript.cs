/*
 * Shop row for one item chosen by itemId, with static tables that other scripts read as well
 * (BonusPanelScript uses imageName). refresh runs on enable and every frame, showing money, the
 * item's name, description, icon, owned count and price. It greys out and disables the buy button
 * whenever money is below the price. exchange spends the price, adds one to
 * MyPrefs.data.items[itemId] and saves at once.
 */
using UnityEngine;

public class DisplayItemScript : MonoBehaviour {

	public UILabel dispMoney;
	public int itemId;
	/// <summary>
	/// Parallel tables of 11 entries indexed by itemId. The same index is used into
	/// MyPrefs.data.items, so the order must match across all of them.
	/// </summary>
	public static int[] price = new int[] {30,30,70,40,40,40,80,70,180,300,180};	
	public static string[] title = new string[] {"止まれ","遅くなれ","命回復","ボムセーフ","ボム無し","細切","得点倍","全部切れ","連続爆発","切り裂き延長","苦無飛ばし"};	
	public static string[] desc = new string[] {"10秒間名産品の動きを止める",
		"10秒間名産品の速度を遅くする",
		"ハート一つ分回復する",
		"一度だけ爆弾をカットしても爆発しない",
		"使用してから60秒間爆弾が出なくなる",
		"一度のカットで細切れになる",
		"10秒間得点が倍になる",
		"使用した瞬間に画面上の名産品が一度カットされる",
		"タップした所で爆発が起きる",
		"カットした軌跡が画面端まで届く",
		"タップした所で八方向にクナイが飛ぶ"
	};	
	public static string[] imageName = new string[] {"item_stop","item_slow","item_heart","item_slicebom","item_nobom","item_allslice","item_expup","item_remove","item_explode","item_sword","item_kunai"};
	
	void OnEnable(){
		refresh ();
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		refresh();
	}

	private void refresh(){
		dispMoney.text = MyPrefs.data.money.ToString();
		transform.Find ("Title").GetComponent<UILabel>().text = title[itemId];
		transform.Find ("Desc").GetComponent<UILabel>().text = desc[itemId];
		transform.Find ("ImageOuter").GetComponent<UISprite>().color = Color.black;
		transform.Find ("ImageOuter/Image").GetComponent<UISprite>().spriteName = imageName[itemId];
		transform.Find ("Num").GetComponent<UILabel>().text = MyPrefs.data.items[itemId].ToString() + "個";
		// Example: with money 50, itemId 2 (price 70) turns the button 0.5 grey and disables its
		// UIButton, while itemId 0 (price 30) stays enabled.
		if (MyPrefs.data.money >= price[itemId]) {
			transform.Find ("Btn").GetComponent<UISprite>().color = Color.white;
			transform.Find ("Btn").GetComponent<UIButton>().enabled = true;
			transform.Find ("Btn/Price").GetComponent<UILabel>().color = Color.white;
		}else{
			transform.Find ("Btn").GetComponent<UISprite>().color = new Color(0.5F, 0.5F, 0.5F);
			transform.Find ("Btn").GetComponent<UIButton>().enabled = false;
			transform.Find ("Btn/Price").GetComponent<UILabel>().color = new Color(0.5F, 0.5F, 0.5F);
		}
		transform.Find ("Btn/Price").GetComponent<UILabel>().text =  "1つ " + price[itemId].ToString() + "ボーン";
	}

	public void exchange(){
		// Money is checked again here rather than relying on the button state. On a shortfall it
		// plays the NG sound and changes nothing.
		if (MyPrefs.data.money >= price [itemId]) {
			GameObject.Find ("MyMainSound").GetComponent<MyMainSound>().playSeItem();
			MyPrefs.data.money -= price[itemId];
			MyPrefs.data.items[itemId]++;
			MyPrefs.data.Save();
		}else{
			GameObject.Find ("MyMainSound").GetComponent<MyMainSound>().playSeNg();
		}
		refresh();
	}

}
