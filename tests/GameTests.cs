using System.Globalization;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
	static GameObject Ctrl { get { return GameObject.Find("Controller"); } }
	static gameInfoDatas Data { get { return Ctrl.GetComponent<gameInfoDatas>(); } }

	/// <summary>Kanagawa (14) at the given difficulty and level, loaded up to the item panel.</summary>
	static void Stage(int difficulty = 0, int level = 1)
	{
		WithServer();
		Player();
		MyPrefs.data.targetPrefID = 14;
		MyPrefs.data.targetDifficulty = difficulty;
		MyPrefs.data.prefsInfo[14, difficulty].prefNo = level;
		Start("Title");
		Run("scene game");
		// The wait is at most five seconds of game time, that is 300 frames.
		Until(() => Shown("Panel01"), 5f);
	}

	static void Play(params string[] slots)
	{
		// Each slot string is a two-digit button suffix such as "03", so Play("01", "11") presses
		// BtnPush_ItemSelect01 and then BtnPush_ItemSelect11.
		Run(slots.Select(s => "send Controller BtnPush_ItemSelect" + s).ToArray());
		Run("send Controller BtnPush_GameStart");
		Until(() => Data.gameStatus == gameInfoDatas._GAME_STATUS.PLAYING, 3f);
	}

	static Meisan WholeItemOnScreen()
	{
		// Picks a thrown item that is high enough on screen and still rising fast, so a slash
		// across it is likely to land before it falls out of reach.
		Until(() => Engine.FindAll<Meisan>().Any(m => m.isOutFlag && m.transform.position.y > -2f && m.velo.y > 2f), 10f);
		// The same filter is tested again after the wait, so this returns the first item that
		// matches now.
		return Engine.FindAll<Meisan>().First(m => m.isOutFlag && m.transform.position.y > -2f && m.velo.y > 2f);
	}

	[Fact]
	public void LoadingShowsTheRegionItsModelsAndTheItemPanel()
	{
		// The first run has no server behind GAME_SERVER, so the download fails and the game falls
		// back to the Main scene.
		Player();
		MyPrefs.data.targetPrefID = 14;
		Start("game");
		Until(() => Engine.sceneName == "Main", 5f);

		MyPrefs.data.items[2] = 3;
		WithServer();
		Player();
		MyPrefs.data.targetPrefID = 14;
		Start("game");
		Assert.True(Shown("Panel00"));
		Assert.Equal("神奈川県", GameObject.Find("PrefName").GetComponent<TextMesh>().text);
		Until(() => Shown("Panel01"), 5f);
		Assert.False(Shown("Panel00"));
		// Button NN maps to items[NN - 1]: items[2] = 3 shows as "x03" on ItemCount03, while an
		// unowned item reads "x00".
		Assert.Equal("x03", Label("ItemCount03"));
		Assert.Equal("x00", Label("ItemCount11"));
		Assert.Equal("spacer", Sprite("Slot1/Pic"));
		controller_MeisanOutput2 output = Ctrl.GetComponent<controller_MeisanOutput2>();
		Assert.Equal(new[] { "obj14_01(Clone)", "obj14_02(Clone)", "obj14_03(Clone)", "obj14_04(Clone)" }, output.PrehabModels.Select(m => m.name));
		Assert.Equal(output.MeisanSplitDegs[13][7], output.PrehabModels[3].GetComponent<Meisan>().split2DegZ);
	}

	[Fact]
	public void ItemsGoIntoSlotsBeforeTheStart()
	{
		MyPrefs.data.items[0] = 1;
		MyPrefs.data.items[2] = 3;
		MyPrefs.data.items[5] = 1;
		MyPrefs.data.items[9] = 1;
		Stage();
		// Button 03 puts items[2], held three times, into slot 1.
		Run("send Controller BtnPush_ItemSelect03");
		Assert.Equal("x03", Label("Slot1/Num"));
		Assert.Equal("命回復", Label("Slot1/Name"));
		Assert.Equal("item_heart", Sprite("Slot1/Pic"));
		// Choosing item 03 again, or item 02, which is not owned, is refused with seUnOperation,
		// giving two refusals.
		Run("send Controller BtnPush_ItemSelect03", "send Controller BtnPush_ItemSelect02");
		Assert.Equal(2, Engine.log.Count(l => l == "[audio] play seUnOperation"));
		// Items 06 and 10 fill slots 2 and 3; with all three full, item 01 is refused as well,
		// making three.
		Run("send Controller BtnPush_ItemSelect06", "send Controller BtnPush_ItemSelect10", "send Controller BtnPush_ItemSelect01");
		Assert.Equal(3, Engine.log.Count(l => l == "[audio] play seUnOperation"));
		Run("send Controller BtnPush_Item01");
		Assert.Equal("spacer", Sprite("Slot1/Pic"));

		Run("send Controller BtnPush_GameStart");
		// After slot 1 is cleared, the game keeps the remaining choices in order as 0-based item
		// indices, items[5] and items[9], with -1 for the empty third slot.
		Assert.Equal(new[] { 5, 9, -1 }, Data.ItemSelectSlots);
		Assert.Equal("3", Label("Count"));
		Run("wait 0.5");
		Assert.Equal("2", Label("Count"));
		Run("wait 1");
		Assert.Equal("START!", Label("Count"));
		Until(() => Shown("Panel02"), 1f);
		Assert.Equal("item_allslice", Sprite("ItemSlot1/Pic"));
		Assert.False(Shown("ItemSlot3"));

		// This new run starts from the saved choices, so slot 1 already holds the item from button
		// 10 and slot 2 the one from button 06.
		Stage();
		Assert.Equal("細切", Label("Slot1/Name"));
		Assert.Equal("item_sword", Sprite("Slot2/Pic"));
	}

	[Fact]
	public void SlashingCutsItemsMissesCostHeartsAndBombsExplode()
	{
		Stage();
		Play();
		Meisan m = WholeItemOnScreen();
		Vector3 p = Camera.main.WorldToScreenPoint(m.transform.position);
		// The swipe runs from 200 pixels above the item's screen point to 200 below it, crossing
		// the item vertically.
		Program.Slash(p.x, p.y + 200, p.x, p.y - 200);
		Assert.Contains("Split 1 Point=100", Engine.log);
		Until(() => Engine.FindAll<Meisan>().Any(x => x.name == m.name + "(c)"), 1f);
		Assert.True(Data.SlashPoint >= 100);
		Assert.Equal(string.Format("{0:0000000000}", Data.SlashPoint), Label("Point"));

		// Waits for the first missed item, then one more frame; hearts are then expected to read
		// 4, with the third heart sprite emptied.
		Until(() => Data.Heart < 6, 10f);
		Run("frames 1");
		Assert.Equal(4, Data.Heart);
		Assert.Equal("heart0", Sprite("Heart03"));
		Assert.True(Played("seHeartBreak"));

		MyPrefs.data.items[0] = 1;
		// Difficulty 2 at level 46 is a setting in which bombs appear, which the rest of this test
		// needs.
		Stage(2, 46);
		Play("01");
		Until(() => Engine.FindAll<Bomb>().Any(b => b.transform.position.y > -3f), 10f);
		Run("send Controller BtnPush_ItemUse01");
		Vector3 b = Camera.main.WorldToScreenPoint(Engine.FindAll<Bomb>().First(x => x.transform.position.y > -3f).transform.position);
		Program.Slash(b.x, b.y + 200, b.x, b.y - 200);
		Assert.True(Played("seBombSlash"));
		// Cutting the bomb counts one out; once its blast time has run down, hearts are expected
		// at 1.
		Assert.Equal(1, Data.OutCount);
		Until(() => Data.BomingTime <= 0f, 4f);
		Run("frames 1");
		Assert.Equal(1, Data.Heart);
		Assert.Equal("heart1", Sprite("Heart01"));
	}

	[Fact]
	public void ItemsInPlayHealCutAndThrowKunai()
	{
		MyPrefs.data.items[2] = 2;
		MyPrefs.data.items[7] = 2;
		MyPrefs.data.items[10] = 1;
		Stage();
		Play("03", "08", "11");
		Run("send Controller BtnPush_ItemUse01");
		// Using the healing item at full hearts is refused.
		Assert.True(Played("seUnOperation"));
		Until(() => Data.Heart < 6, 10f);
		Run("send Controller BtnPush_ItemUse01");
		Assert.Equal(6, Data.Heart);

		WholeItemOnScreen();
		int before = Data.SlashPoint;
		Run("send Controller BtnPush_ItemUse02", "frames 1");
		Assert.True(Data.SlashPoint > before);

		Run("send Controller BtnPush_ItemUse03");
		Assert.True(Ctrl.GetComponent<controller>().panel02ItemGage[2].value > 0.99f);
		Run("touch 568 320");
		// With the gauge full, a single touch at the screen centre (568, 320 on the 1136 × 640
		// screen) throws eight kunai.
		Assert.Equal(8, Engine.FindAll<kunais>().Count);
		Run("release 568 320", "wait 1");
		Assert.True(Ctrl.GetComponent<controller>().panel02ItemGage[2].value < 1f);

		Run("send Controller BtnPush_Pause", "send Controller BtnPush_BackHome", "send Controller BtnPush_BackHomeYes");
		MyPrefs p = Saved();
		// Each of the three items was used once, so the saved counts drop from 2, 2 and 1 to 1, 1
		// and 0.
		Assert.Equal(new[] { 1, 1, 0 }, new[] { p.items[2], p.items[7], p.items[10] });
	}

	[Fact]
	public void StopFreezesItemsUntilItsGaugeRunsOutAndKunaiCutWhatTheyMeet()
	{
		MyPrefs.data.items[0] = 1;
		MyPrefs.data.items[10] = 1;
		Stage();
		Play("01", "11");
		Meisan m = WholeItemOnScreen();
		Run("send Controller BtnPush_ItemUse01");
		Vector3 at = m.transform.position;
		// Five seconds after the first item is used, the item has not moved at all.
		Run("wait 5");
		Assert.Equal(at, m.transform.position);

		int before = Data.SlashPoint;
		Vector3 p = Camera.main.WorldToScreenPoint(at);
		Run("send Controller BtnPush_ItemUse02", "touch " + p.x + " " + p.y, "release " + p.x + " " + p.y);
		Until(() => Data.SlashPoint > before, 1f);
		Assert.Contains("[audio] play seKunaiShot", Engine.log);
		// After another 5.1 seconds the item is expected to move again.
		Run("wait 5.1");
		Assert.NotEqual(at, m.transform.position);
	}

	[Fact]
	public void ExplodeAndSwordCutWithoutASwipeThrough()
	{
		MyPrefs.data.items[0] = MyPrefs.data.items[8] = MyPrefs.data.items[9] = 1;
		Stage();
		Play("01", "09", "10");
		Meisan m = WholeItemOnScreen();
		Run("send Controller BtnPush_ItemUse01", "send Controller BtnPush_ItemUse02");
		Vector3 p = Camera.main.WorldToScreenPoint(m.transform.position);
		int before = Data.SlashPoint;
		// A tap at one point, with no swipe through the item, is enough to score and set off an
		// explosion.
		Run("touch " + p.x + " " + p.y, "release " + p.x + " " + p.y);
		Assert.True(Data.SlashPoint > before);
		Assert.True(Played("seExplosion"));

		Run("wait 0.5", "send Controller BtnPush_ItemUse03");
		before = Data.SlashPoint;
		// The drag runs along the item's screen height from x = 20 to x = 60.
		Run("touch 20 " + p.y, "drag 40 " + p.y, "drag 60 " + p.y, "release 60 " + p.y);
		Assert.True(Data.SlashPoint > before);
		Assert.NotEmpty(Engine.FindAll<ParticleslashEffect>());
	}

	[Fact]
	public void BombItemsKeepBombsAway()
	{
		MyPrefs.data.items[4] = 1;
		Stage(2, 46);
		Play("05");
		// With item 4 in use, no bomb exists and no bomb appearance sound plays within 2.5
		// seconds.
		Run("send Controller BtnPush_ItemUse01", "wait 2.5");
		Assert.Empty(Engine.FindAll<Bomb>());
		Assert.False(Played("seBombDisp"));

		MyPrefs.data.items[0] = 1;
		MyPrefs.data.items[3] = 1;
		Stage(2, 46);
		// Slot 1 comes back with the bomb item chosen in the previous run and is cleared before
		// slots 01 and 04 are chosen.
		Assert.Equal("ボム少なめ", Label("Slot1/Name"));
		Run("send Controller BtnPush_Item01");
		Play("01", "04");
		Until(() => Engine.FindAll<Bomb>().Any(b => b.transform.position.y > -3f), 10f);
		Run("send Controller BtnPush_ItemUse01", "send Controller BtnPush_ItemUse02");
		Vector3 b = Camera.main.WorldToScreenPoint(Engine.FindAll<Bomb>().First(x => x.transform.position.y > -3f).transform.position);
		Program.Slash(b.x, b.y + 200, b.x, b.y - 200);
		Assert.True(Played("seBombSafe"));
		// With both items active, cutting a bomb plays the safe sound, counts no out and starts no
		// blast time.
		Assert.Equal(0, Data.OutCount);
		Assert.Equal(0f, Data.BomingTime);
	}

	[Fact]
	public void ScoringAddsComboChainAndDoubleBonuses()
	{
		Stage();
		Play();
		gameInfoDatas d = Data;
		d.PointManageTouch(true);
		d.PointManage(1, Vector3.zero, false);
		d.PointManage(1, Vector3.zero, false);
		d.PointManageTouch(false);
		// Two cuts within one touch are expected to total 400 points.
		Assert.Equal(400, d.SlashPoint);
		Run("wait 0.3");
		d.PointManageTouch(true);
		d.PointManage(2, Vector3.zero, false);
		d.PointManageTouch(false);
		// A second touch 0.3 seconds later with two pieces adds 70 and shows a chain of 2.
		Assert.Equal(470, d.SlashPoint);
		Assert.Equal("2", GameObject.Find("PointChain").GetComponent<TextMesh>().text);
		d.ItemExpup = true;
		d.PointManage(9, Vector3.zero, true);
		// With ItemExpup set, this call with its last argument true adds only 2 more points.
		Assert.Equal(472, d.SlashPoint);
	}

	[Fact]
	public void PauseSettingsAndLeaving()
	{
		Stage();
		// Escape while the item panel is still open leaves to the Main scene.
		Run("key Escape");
		Assert.Equal("Main", Engine.sceneName);

		Stage();
		Play();
		Run("key Escape");
		Assert.True(Shown("Panel03") && Shown("Panel03a"));
		Assert.Equal(gameInfoDatas._GAME_STATUS.PAUSE, Data.gameStatus);
		Run("key Escape");
		Assert.True(Shown("Panel02"));
		Run("send Controller BtnPush_Pause", "send Controller BtnPush_Se", "send Controller BtnPush_Music");
		Assert.True(Shown("SoundOff") && Shown("MusicOff"));
		Assert.Contains("[audio] pause bgmMain", Engine.log);
		Run("send Controller BtnPush_BackHome");
		Assert.True(Shown("Panel03b"));
		Run("send Controller BtnPush_BackHomeNo");
		Assert.True(Shown("Panel03a"));
		Run("send Controller BtnPush_X_BackGame");
		Assert.Equal(gameInfoDatas._GAME_STATUS.PLAYING, Data.gameStatus);
		Run("send Controller BtnPush_Pause", "send Controller BtnPush_BackHome", "send Controller BtnPush_BackHomeYes");
		Assert.Equal("Main", Engine.sceneName);
		Assert.Equal("lose", GameObject.Find("Chara").GetComponent<Animator>().state);
		MyPrefs p = Saved();
		Assert.False(p.playSE || p.playBGM);
	}

	[Fact]
	public void ClearingTheScriptEarnsStarsBonesAndARankingEntry()
	{
		// Runs under a culture that writes decimals with a comma; PlayerPrefs writes floats with
		// the invariant culture, and Dispose restores the old culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		MyPrefs.data.items[7] = 99;
		Stage();
		Play("08");
		// Plays up to two minutes of game time (7200 frames); every tenth frame, if something has
		// already been let through and a thrown item is still above y = -6, it spends one of the
		// 99 slot-1 items.
		for (int i = 0; i < 120 * 60 && !Shown("Panel04"); i++)
		{
			if (i % 10 == 0 && Data.OutCount > 0 && Engine.FindAll<Meisan>().Any(m => m.isOutFlag && m.transform.position.y > -6f)) Run("send Controller BtnPush_ItemUse01");
			Program.Frame();
		}
		Assert.True(Shown("Panel04"));
		int score = Data.SlashPoint;
		Assert.Equal(string.Format("スコア{0:000000000}", score), Label("Panel04/Score"));
		Assert.Equal("star_on", Sprite("Star1"));
		Assert.Equal("star_off", Sprite("Star2"));
		Assert.Equal("star_on", Sprite("Star3"));
		Assert.Equal(BattleStageDataManager.getClearMoney(0, 1, true), MyPrefs.data.money);
		Until(() => Engine.log.Contains("OK"), 5f);
		using (HttpClient client = new HttpClient())
			Assert.Contains("\"score\":" + score, client.GetStringAsync(WithServer() + "/ranking/get.php?pref_id=14&pref_difficulty=0").Result);

		Run("send Controller BtnPush_EndGames");
		Assert.Equal("Main", Engine.sceneName);
		Assert.True(Played("se_win"));
		MyPrefs p = Saved();
		// The saved result must match the panel: first and third stars earned, second not.
		Assert.True(p.prefsInfo[14, 0].isClear && p.prefsInfo[14, 0].isGetStar1 && !p.prefsInfo[14, 0].isGetStar2 && p.prefsInfo[14, 0].isGetStar3);
		Assert.Equal(score, p.returnScore);
	}

	[Fact]
	public void GameOverOffersAContinue()
	{
		Stage();
		// Exactly 100 bones pays for one continue, after which the balance is 0.
		MyPrefs.data.money = 100;
		Play();
		Until(() => Data.Heart <= 0, 30f);
		Assert.False(Shown("Panel05"));
		Run("wait 1.1");
		Assert.Contains("ボーンを100使用して", Label("Panel05/Message"));
		int score = Data.SlashPoint;
		Run("send Controller BtnPush_Continue");
		Assert.True(Shown("Panel01"));
		Assert.Equal(0, MyPrefs.data.money);
		Play();
		// After continuing, hearts start again at 6 while the score is kept.
		Assert.Equal(6, Data.Heart);
		Assert.Equal(score, Data.SlashPoint);

		Until(() => Shown("Panel05"), 30f);
		Assert.Contains("ボーンが無いので", Label("Panel05/Message"));
		Run("send Controller BtnPush_Continue", "frames 2");
		// With no bones left, pressing Continue waits for an in-app purchase; answerPaid completes
		// it and the message then reports 120 bones.
		Assert.Equal(gameInfoDatas._GAME_STATUS.KAKINWAIT_IN_GAMEOVER, Data.gameStatus);
		GoogleIAB.answerPaid();
		Run("frames 1");
		Assert.Contains("現在のボーンの数 120", Label("Panel05/Message"));
		Run("send Controller BtnPush_GameOverEnd");
		Assert.Equal("Main", Engine.sceneName);
		Assert.True(Played("se_lose"));
	}
}
