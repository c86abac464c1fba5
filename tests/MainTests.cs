/*
 * Drives the map scene end to end through the GameTest harness. Each test seeds MyPrefs.data,
 * starts "Main", runs scripted input commands (tap, drag, send, wait, key, quit) and then checks
 * scene objects, played sounds, scene changes and what Saved() returns from storage. Prefs are
 * always set before Start so the scene loads with that state. The three static helpers read region
 * colour, marker visibility and camera position directly from the scene.
 */
using System;
using UnityEngine;
using Xunit;

public class MainTests : GameTest
{
	/// <summary>
	/// Casts the renderer to SpriteRenderer. If no active object has that name, Find returns null
	/// and the test fails with an exception rather than an assertion.
	/// </summary>
	static Color Colour(string region) { return ((SpriteRenderer)GameObject.Find(region).renderer).color; }
	/// <summary>
	/// Reads the renderer's enabled flag, so a marker can exist but count as hidden.
	/// </summary>
	static bool Marker(string name) { return GameObject.Find(name).renderer.enabled; }
	static Vector3 CameraPos { get { return Camera.main.transform.position; } }

	[Fact]
	public void MapShowsEachRegionsStateMoneyAndStamina()
	{
		Player(money: 70);
		MyPrefs.data.stamina = 50;
		// Five hundred elapsed seconds should add 4 stamina: 50 becomes 54, both on screen and in
		// the saved prefs.
		MyPrefs.data.lastGainStaminaDateTimeStr = DateTime.Now.AddSeconds(-500).ToString();
		Start("Main");
		// pr13 is green, pr14 is light purple and pr01 is deep purple, and each shows a different
		// marker (i3, i2, i1).
		Assert.Equal(MapScript.mc_green, Colour("pr13"));
		Assert.True(Shown("pr13fig") && Marker("pr13i3") && !Marker("pr13i1"));
		Assert.Equal(MapScript.mc_lightPurple, Colour("pr14"));
		Assert.True(Marker("pr14i2") && !Shown("pr14fig"));
		Assert.Equal(MapScript.mc_deepPurple, Colour("pr01"));
		Assert.True(Marker("pr01i1"));
		// The camera is centred on pr13a's x, and the character stands on pr13's i1 marker.
		Assert.Equal(GameObject.Find("pr13a").transform.position.x, CameraPos.x);
		Assert.Equal(GameObject.Find("pr13i1").transform.position, GameObject.Find("CharaRoot").transform.position);
		Assert.True(Played("bgmMap"));
		Assert.Equal("ボーン 70", Label("Money"));
		Assert.Equal("スタミナ054/100", Label("Stamina"));
		Assert.Equal(54, Saved().stamina);

		MyPrefs.data.stamina = 98;
		// 98 plus 1000 seconds of regain would pass the cap, so the label stops at 100/100.
		MyPrefs.data.lastGainStaminaDateTimeStr = DateTime.Now.AddSeconds(-1000).ToString();
		Start("Main");
		Assert.Equal("スタミナ100/100", Label("Stamina"));
	}

	[Fact]
	public void DragMovesTheCameraWithinItsBoundsAndZoomSteps()
	{
		Player();
		Start("Main");
		Run("tap pr14", "wait 0.3");
		Vector3 start = CameraPos;
		// A 100-pixel drag to the right moves the camera 125 units left, checked to one decimal
		// place. Afterwards the panel opened by the tap is not showing.
		Run("touch 568 320", "drag 668 320", "release 668 320");
		Assert.False(GameObject.Find("DetailPanel").GetComponent<DetailPanelScript>().isShowDetailPanel);
		Assert.Equal(start.x - 125f, CameraPos.x, 1);
		// Three full-width drags overshoot, so the camera is clamped at the left bound, -3160.
		for (int i = 0; i < 3; i++) Run("touch 0 320", "drag 1136 320", "release 1136 320");
		Assert.Equal(-3160f, CameraPos.x);

		Run("send Map ZoomIn", "send Map ZoomIn");
		Assert.Equal(200f, Camera.main.orthographicSize);
		Run("send Map ZoomOut", "send Map ZoomOut");
		Assert.Equal(1000f, Camera.main.orthographicSize);
		// After quitting, the next Start restores the last zoom size (2600) instead of resetting
		// it.
		Run("send Map ZoomOut", "send Map ZoomOut", "quit");
		Start("Main");
		Assert.Equal(2600f, Camera.main.orthographicSize);
	}

	[Fact]
	public void TappingARegionFillsTheDetailPanel()
	{
		Player();
		Start("Main");
		// pr01 is deep purple. Tapping it plays the refusal sound and leaves the panel's name
		// blank.
		Run("tap pr01");
		Assert.True(Played("se_bu"));
		Assert.Equal("", Label("PrefName"));

		Run("tap pr14");
		Assert.True(Played("se_info"));
		Assert.Equal("神奈川県", Label("PrefName"));
		Assert.Contains("神奈川県", Label("PrefCaption"));
		Assert.Equal("star_off", Sprite("1easy/Star1"));
		Assert.Equal("スタミナ5", Label("3hard/Stamina"));
		// A valid tap stores the region as targetPrefID. After 0.3 s the camera has moved to that
		// region's y.
		Assert.Equal(14, MyPrefs.data.targetPrefID);
		Run("wait 0.3");
		Assert.Equal(GameObject.Find("pr14").transform.position.y, CameraPos.y, 1);

		Run("tap pr13");
		// For green pr13 the easy row is hidden, while star33 on the panel is on.
		Assert.False(Shown("1easy"));
		Assert.Equal("star_on", GameObject.Find("DetailPanel").GetComponent<DetailPanelScript>().star33.spriteName);
	}

	[Fact]
	public void StartingAStageChargesStamina()
	{
		WithServer();
		Player();
		Start("Main");
		// The beginner start costs the 5 stamina the panel showed, so stamina drops to 95. Region
		// 14's easy row gets prefNo 1 before the game scene loads.
		Run("tap pr14", "send Map goGameBeginner");
		Assert.Contains("[anim] walk", Engine.log);
		Assert.Equal(95, MyPrefs.data.stamina);
		Assert.Equal(1, MyPrefs.data.prefsInfo[14, 0].prefNo);
		Until(() => Engine.sceneName == "game", 2f);
		// The charge is also in the saved prefs once the "game" scene is reached.
		Assert.Equal(95, Saved().stamina);
	}

	[Fact]
	public void WithoutStaminaTheRecoveryOrShopIsOffered()
	{
		Player(money: 100);
		MyPrefs.data.stamina = 0;
		MyPrefs.data.lastGainStaminaDateTimeStr = DateTime.Now.ToString();
		Start("Main");
		// With 0 stamina and 100 money, the normal start opens the type3 recovery dialog. Choosing
		// No falls back to type1.
		Run("tap pr14", "send Map goGameNormal");
		Assert.Contains("中級", Label("Type3Label"));
		Run("send DetailPanel pushBtnNo3");
		Assert.True(Shown("type1") && !Shown("type3"));
		// Choosing Yes spends all 100 money, refills stamina and charges 5, leaving 0 money and 95
		// stamina.
		Run("send Map goGameNormal", "send DetailPanel pushBtnYES3");
		Assert.Equal(0, MyPrefs.data.money);
		Assert.Equal(95, MyPrefs.data.stamina);
		Until(() => Engine.sceneName == "game", 2f);

		// Money is still 0 from the first half, so the expert start offers type2. Accepting it
		// opens the bone shop and stays in Main.
		MyPrefs.data.stamina = 0;
		MyPrefs.data.lastGainStaminaDateTimeStr = DateTime.Now.ToString();
		Start("Main");
		Run("tap pr14", "send Map goGameExpert");
		Assert.True(Shown("type2"));
		Run("send DetailPanel pushBtnNo2");
		Assert.False(Shown("type2"));
		Run("send Map goGameExpert", "send DetailPanel pushBtnYES2");
		Assert.True(Shown("BornShop"));
		Assert.Equal("Main", Engine.sceneName);
	}

	[Fact]
	public void ItemShopSellsForBones()
	{
		Player(money: 40);
		Start("Main");
		// Item01 costs 30 against 40 money, and Item03's button starts disabled.
		Run("send Map showItemShop");
		Assert.Equal("止まれ", Label("Item01/Title"));
		Assert.Equal("1つ 30ボーン", Label("Item01/Btn/Price"));
		Assert.False(GameObject.Find("Item03/Btn").GetComponent<UIButton>().enabled);
		Run("send Item01 exchange");
		Assert.Equal("1個", Label("Item01/Num"));
		Assert.Equal("10", Label("ItemMoney"));
		// Only 10 money is left, so a second purchase is refused with se_ng.
		Run("send Item01 exchange");
		Assert.True(Played("se_ng"));
		Run("send Map hideItemShop");
		Assert.False(Shown("ItemShop"));
		// Both the money and the item count reach storage once the shop is hidden.
		MyPrefs p = Saved();
		Assert.Equal(10, p.money);
		Assert.Equal(1, p.items[0]);
	}

	[Fact]
	public void BoneShopCreditsOnlyPaidPurchases()
	{
		Player();
		Start("Main");
		Run("send Map showBornShop");
		Assert.Equal("400ボーン", Label("Bone2/Btn/Num"));
		Assert.Equal("¥300", Label("Bone2/Btn/Price"));
		Assert.Equal("+40ボーンお得", Label("Bone2/Btn/Txt"));
		// Starting a purchase credits nothing: the bone balance stays 0 and no sound plays.
		Run("send Bone2 exchange", "frames 2");
		Assert.Equal("0", Label("BoneMoney"));
		Assert.False(Played("se_bone"));

		// Only after the billing stub reports payment is the 400 credited, one frame later.
		GoogleIAB.answerPaid();
		Run("frames 1");
		Assert.Equal("400", Label("BoneMoney"));
		Assert.True(Played("se_bone"));
		Run("send Map hideBornShop");
		Assert.Equal(400, Saved().money);
	}

	[Fact]
	public void StarListShowsEveryRegion()
	{
		Player();
		Start("Main");
		Run("send Map showStarList");
		Transform grid = GameObject.Find("StarListGrid").transform;
		// There is one grid row per region, 47 in all, ordered so child index = region - 1 (child
		// 12 is region 13).
		Assert.Equal(47, grid.childCount);
		Assert.Equal("東京都", grid.GetChild(12).Find("Bg/Pref").GetComponent<UILabel>().text);
		Assert.Equal("star_on", grid.GetChild(12).Find("Bg/Star22").GetComponent<UISprite>().spriteName);
		Assert.Equal("star_off", grid.GetChild(13).Find("Bg/Star00").GetComponent<UISprite>().spriteName);
		Run("send Map hideStarList");
		Assert.False(Shown("StarList"));
	}

	[Fact]
	public void CollectionStepsThroughClearedRegions()
	{
		WithServer();
		Player();
		// Regions 13 and 20 are cleared. The collection starts on 13, and product models load
		// asynchronously, hence the waits.
		MyPrefs.data.prefsInfo[20, 0].isClear = true;
		Start("Main");
		Run("send Map showCollectionList");
		Assert.Equal("東京都の名産品図鑑", Label("CollectionTitle"));
		Assert.Equal("東京の名産品1", Label("ProductTitle"));
		Until(() => Shown("obj13_01(Clone)"), 5f);
		// Right moves to region 20, and button 3 picks its third product. The previous model is
		// removed.
		Run("send CollectionList pushBtnRight", "send CollectionList pushBtn3");
		Assert.Equal("長野の名産品3", Label("ProductTitle"));
		Until(() => Shown("obj20_03(Clone)"), 5f);
		Assert.False(Shown("obj13_01(Clone)"));
		// Stepping right past the last cleared region wraps to the first, and left wraps back.
		Run("send CollectionList pushBtnRight");
		Assert.Equal("東京都の名産品図鑑", Label("CollectionTitle"));
		Run("send CollectionList pushBtnLeft");
		Assert.Equal("長野県の名産品図鑑", Label("CollectionTitle"));
		Run("send Map hideCollectionList");
		Assert.False(Shown("obj20_01(Clone)"));
	}

	[Fact]
	public void RankingShowsTheServersBest()
	{
		Player();
		MyPrefs.data.targetPrefID = 47;
		Start("Main");
		// Without a server there are still 100 rows, but row 1's name stays hidden.
		Run("send Map showRankingListNormal", "wait 0.5");
		Assert.Equal("ランキング 沖縄県:中級", Label("RankingTitle"));
		Assert.Equal(100, GameObject.Find("RankListGrid").transform.childCount);
		Assert.False(GameObject.Find("Rank_Desp1/name").GetComponent<UILabel>().enabled);
		Run("send Map hideRankingList");

		WithServer();
		Post("/ranking/post.php", "pref_id", "47", "pref_difficulty", "1", "user_id", "a", "nick_name", "あ", "score", "900");
		Post("/ranking/post.php", "pref_id", "47", "pref_difficulty", "1", "user_id", "b", "nick_name", "い", "score", "1200");
		// User a posts 900 and then 300. The list keeps a's best, so row 1 is い with 1200 and row
		// 2 is 900, zero-padded to 8 digits.
		Post("/ranking/post.php", "pref_id", "47", "pref_difficulty", "1", "user_id", "a", "nick_name", "あ", "score", "300");
		Run("send Map showRankingListNormal");
		Until(() => GameObject.Find("Rank_Desp1/name").GetComponent<UILabel>().enabled, 5f);
		Assert.Equal("い", Label("Rank_Desp1/name"));
		Assert.Equal("00000900", Label("Rank_Desp2/score"));
		Assert.Equal("No.100", Label("Rank_Desp100/no"));
		// Only two users posted, so row 3's name stays hidden.
		Assert.False(GameObject.Find("Rank_Desp3/name").GetComponent<UILabel>().enabled);
	}

	/// <summary>
	/// Sets the prefs to match a just-won stage: target and last-cleared region are the same, row 0
	/// is cleared with star 1, all three rows get prefNo region - 1, and returnType is 2 (the loss
	/// test uses 1).
	/// </summary>
	static void Won(int region)
	{
		MyPrefs p = MyPrefs.data;
		p.targetPrefID = p.lastClearPref = region;
		p.targetAlreadyClear = false;
		p.prefsInfo[region, 0].isClear = p.prefsInfo[region, 0].isGetStar1 = true;
		for (int j = 0; j < 3; j++) p.prefsInfo[region, j].prefNo = region - 1;
		p.returnType = 2;
	}

	[Fact]
	public void AWinTurnsTheRegionGreenOpensNeighboursAndEndsTheGameOnce()
	{
		Player();
		// Regions 1 to 45 are cleared and 46 is just won. pr46 turns green after 2.6 s, pr47 opens
		// after another 1.5 s, and returnType is reset to 0 with the map still showing.
		for (int i = 1; i <= 45; i++) MyPrefs.data.prefsInfo[i, 0].isClear = true;
		Won(46);
		Start("Main");
		Assert.Equal(MapScript.mc_lightPurple, Colour("pr46"));
		Assert.True(Played("se_win"));
		Assert.Equal("win", GameObject.Find("Chara").GetComponent<Animator>().state);
		Run("wait 2.6");
		Assert.Equal(MapScript.mc_green, Colour("pr46"));
		Run("wait 1.5");
		Assert.Equal(MapScript.mc_lightPurple, Colour("pr47"));
		Run("wait 1.1");
		Assert.Equal("Main", Engine.sceneName);
		Assert.Equal(0, MyPrefs.data.returnType);

		// Winning the last region with every region cleared leads to Ending1 within 6 s, and the
		// saved showEnding1 is false.
		Won(47);
		Start("Main");
		Until(() => Engine.sceneName == "Ending1", 6f);
		Assert.False(Saved().showEnding1);

		Won(47);
		// When every row's star 1 is also set, the ending chosen is Ending2.
		for (int i = 1; i <= 47; i++) for (int j = 0; j < 3; j++) MyPrefs.data.prefsInfo[i, j].isGetStar1 = true;
		Start("Main");
		Until(() => Engine.sceneName == "Ending2", 6f);
	}

	[Fact]
	public void WithEveryRegionClearedTheHomePanelStillFills()
	{
		Player();
		for (int i = 1; i <= 47; i++) MyPrefs.data.prefsInfo[i, 0].isClear = true;
		Start("Main");
		Run("tap pr13");
		// With every region cleared, tapping home still fills the stamina label (60) and hides the
		// easy row without logging errors.
		Assert.Equal("スタミナ60", GameObject.Find("DetailPanel").GetComponent<DetailPanelScript>().staminaLabel1.text);
		Assert.False(Shown("1easy"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ALossBlinksTheCharacterBackHome()
	{
		Player();
		MyPrefs.data.targetPrefID = 14;
		// returnType 1 is the loss path. The character starts on pr14's marker and after 6 s is
		// back home on pr13's, stopped and visible.
		MyPrefs.data.returnType = 1;
		Start("Main");
		Assert.True(Played("se_lose"));
		Assert.Equal("lose", GameObject.Find("Chara").GetComponent<Animator>().state);
		Assert.Equal(GameObject.Find("pr14i1").transform.position, GameObject.Find("CharaRoot").transform.position);
		Run("wait 6");
		Assert.Equal(GameObject.Find("pr13i1").transform.position, GameObject.Find("CharaRoot").transform.position);
		Assert.Equal("stop", GameObject.Find("Chara").GetComponent<Animator>().state);
		Assert.True(GameObject.Find("body").renderer.enabled);
		Assert.Equal(0, Saved().returnType);
	}

	[Fact]
	public void BackKeyClosesListThenPanelThenShowsSplash()
	{
		Player();
		// The first-time help is not shown at once but after 2.6 s.
		MyPrefs.data.showHelpFirst = true;
		Start("Main");
		Assert.False(Shown("Help"));
		Run("wait 2.6");
		Assert.True(Shown("Help"));
		Run("send Map hideHelp");

		// Escape closes the open list first, then the detail panel, and only then shows the splash
		// ad.
		Run("send Map showStarList", "key Escape");
		Assert.False(Shown("StarList"));
		Run("tap pr14", "key Escape");
		Assert.False(GameObject.Find("DetailPanel").GetComponent<DetailPanelScript>().isShowDetailPanel);
		Assert.DoesNotContain("splash", AdNetwork.showing);
		Run("key Escape");
		Assert.Contains("splash", AdNetwork.showing);

		Run("send Map OnApplicationPause False");
		Assert.Equal("Main", Engine.sceneName);
		// Resuming on the same day stays on the map. With the last login set to yesterday,
		// resuming goes to Title.
		MyPrefs.data.lastLoginDateTimeStr = DateTime.Today.AddDays(-1).ToString();
		Run("send Map OnApplicationPause False");
		Assert.Equal("Title", Engine.sceneName);
	}

	[Fact]
	public void SoundButtonsOnTheMap()
	{
		Player();
		Start("Main");
		// Both toggles turn off and both off values are saved.
		Run("send Map actionBGM", "send Map actionSE");
		Assert.Equal("bt_music_off", Sprite("MusicBtn"));
		Assert.Equal("bt_se_off", Sprite("SeBtn"));
		MyPrefs p = Saved();
		Assert.False(p.playBGM || p.playSE);
	}
}
