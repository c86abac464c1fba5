/*
 * Drives the title scene: bundle loading and retry, the daily login bonus, serial and campaign
 * codes, first-time home and name selection, help, and sound toggles. Serial builds the code the
 * game shows for a user, and the server endpoints are posted with it. Tests that need remote data
 * call WithServer first. Tests without it rely on requests failing, which shows as load failure or
 * input error.
 */
using System;
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
	/// <summary>
	/// Parses the first 8 characters of the user ID as hex into a UInt32 and zero-pads it to ten
	/// digits, so "0000000a..." gives "0000000010". The largest value, 4294967295, still fits in
	/// ten digits.
	/// </summary>
	static string Serial(string userID) { return string.Format("{0:D10}", Convert.ToUInt32(userID.Substring(0, 8), 16)); }

	[Fact]
	public void FirstLaunchLoadsTheBundlesOnceAndRetriesWhenTheServerIsDown()
	{
		// With no server and no player data, loading fails and the title stays hidden until a
		// retry.
		Program.Start("Title");
		Until(() => Shown("LoadFail"));
		Assert.False(Shown("Title"));

		WithServer();
		Run("send TitleController retryLoad");
		Assert.True(Shown("Loading"));
		Until(() => GameObject.Find("LoadingSlider").GetComponent<UISlider>().value > 0.5f);
		Until(() => Shown("Title"));
		Assert.False(Shown("Loading"));
		Run("quit");

		// The saved isLoaded flag lets a second launch skip the loading screen.
		Assert.True(Saved().isLoaded);
		Program.Start("Title");
		Assert.True(Shown("Title"));
		Assert.False(Shown("Loading"));
	}

	[Fact]
	public void LoginBonusOnTheNextDayOnly()
	{
		// The last login was yesterday with a 12-day count: one slow item is given and the count
		// becomes 13.
		Player();
		MyPrefs.data.lastLoginDateTimeStr = DateTime.Today.AddDays(-1).ToString();
		MyPrefs.data.howManyLoginDays = 12;
		Start("Title");
		Assert.Equal("ログインボーナス", Label("BonusPanel/Title"));
		Assert.Equal("item_slow", Sprite("BonusPanel/Fig"));
		Run("send BonusPanel hidePanel");
		Assert.False(Shown("BonusPanel"));
		Assert.Equal(1, Saved().items[1]);
		Assert.Equal(13, MyPrefs.data.howManyLoginDays);

		// A second start on the same day gives nothing.
		Start("Title");
		Assert.False(Shown("BonusPanel"));

		// A three-day gap gives no bonus and resets the count to 0.
		MyPrefs.data.lastLoginDateTimeStr = DateTime.Today.AddDays(-3).ToString();
		Start("Title");
		Assert.False(Shown("BonusPanel"));
		Assert.Equal(0, MyPrefs.data.howManyLoginDays);

		MyPrefs.data.lastLoginDateTimeStr = DateTime.Today.AddDays(-1).ToString();
		// On a count of 9 the bonus is 100 money instead of an item.
		MyPrefs.data.howManyLoginDays = 9;
		Start("Title");
		Assert.Equal("item_bone", Sprite("BonusPanel/Fig"));
		Assert.Equal(100, Saved().money);
	}

	[Fact]
	public void IntroBonusWhenOthersEnteredTheSerial()
	{
		WithServer();
		Player();
		string me = MyPrefs.data.userID;
		Start("Title");
		Run("wait 0.5");
		Assert.False(Shown("BonusPanel"));
		// Two other users enter this player's serial. The next start thanks them and credits 100
		// per referral, 200 in total.
		Post("/serialcode/checkOtherSerial.php", "my_user_id", Guid.NewGuid().ToString(), "serial_code", Serial(me));
		Post("/serialcode/checkOtherSerial.php", "my_user_id", Guid.NewGuid().ToString(), "serial_code", Serial(me));

		Start("Title");
		Until(() => Shown("BonusPanel"));
		Assert.Equal("2人にご紹介頂きありがとうございます。", Label("BonusPanel/Text"));
		Assert.Equal(200, Saved().money);
	}

	[Fact]
	public void FirstTimeSetupPicksHomeAndNameThenOpensTheMap()
	{
		// isLoaded skips bundle loading. With no player, Start opens the home selection, which can
		// be closed and reopened.
		MyPrefs.data.isLoaded = true;
		Start("Title");
		Run("send TitleController actionStart", "send TitleController actionSelect1Close", "send TitleController actionStart");
		Assert.True(Shown("Select1"));
		Assert.Equal(47, GameObject.Find("Select1List").transform.childCount);
		Assert.Equal("沖縄県", GameObject.Find("Select1List").transform.GetChild(46).GetComponent<UILabel>().text);

		// Scrolling the list to 960 selects region 13, and the default name begins with that
		// region's name.
		Run("pos Select1ScrollView 0 960", "send TitleController actionSelect1Decide");
		Assert.StartsWith("東京", Label("DefaultName"));
		Run("send TitleController actionSelect2Close", "send TitleController actionSelect1Decide");
		// Voicing marks change the last kana: あ has no voiced form and stays あ, は+゜ gives ぱ, and
		// small つ becomes っ. 消 removes one character.
		Run("send あ push", "send ゛ push");
		Assert.Equal("あ", Label("InputName"));
		Run("send 消 push", "send は push", "send ゜ push", "send つ push", "send 小文字 push", "send か push", "send ゛ push", "send 消 push");
		Assert.Equal("ぱっ", Label("InputName"));
		Assert.False(Shown("DefaultName"));
		// The name is capped at 8 characters, so only six of the eight あ presses are kept.
		for (int i = 0; i < 8; i++) Run("send あ push");
		Assert.Equal("ぱっああああああ", Label("InputName"));
		Run("send TitleController actionSelect2Decide");
		Assert.Equal("Main", Engine.sceneName);

		// The home region is saved cleared with star 3 on row 2. Neighbour 14 is opened and 15 is
		// not.
		MyPrefs p = Saved();
		Assert.Equal("ぱっああああああ", p.nickName);
		Assert.Equal(13, p.ownPref);
		Assert.True(p.prefsInfo[13, 0].isClear && p.prefsInfo[13, 2].isGetStar3);
		Assert.True(p.prefsInfo[14, 0].isEnableQuest);
		Assert.False(p.prefsInfo[15, 0].isEnableQuest);

		// Once setup is saved, Start goes straight to the map.
		Start("Title");
		Run("send TitleController actionStart");
		Assert.Equal("Main", Engine.sceneName);
	}

	[Fact]
	public void AnEmptyNameTakesTheDefault()
	{
		MyPrefs.data.isLoaded = true;
		Start("Title");
		// Typing and then deleting everything leaves an empty name, so the first region's default
		// name is saved.
		Run("send TitleController actionStart", "send TitleController actionSelect1Decide", "send あ push", "send 消 push");
		string shown = Label("DefaultName");
		Assert.StartsWith("北海道", shown);
		Run("send TitleController actionSelect2Decide");
		Assert.Equal(shown, Saved().nickName);
	}

	[Fact]
	public void OwnSerialIsShownAndCopied()
	{
		Player();
		Start("Title");
		Run("send TitleController actionCode");
		Assert.Equal(Serial(MyPrefs.data.userID), Label("MySerial"));
		// Copying puts the same serial on the system clipboard.
		Run("send TitleController actionCodeCopy");
		Assert.Equal(Serial(MyPrefs.data.userID), GUIUtility.systemCopyBuffer);
		Run("send TitleController actionCodeClose");
		Assert.True(Shown("Title"));
		Assert.False(Shown("SerialCode"));
	}

	/// <summary>
	/// Opens code entry, presses one key button per character, then submits.
	/// </summary>
	void Enter(string code)
	{
		Run("send TitleController actionCode2");
		foreach (char c in code) Run("send " + c + " push");
		Run("send TitleController actionCode2Decide");
	}

	[Fact]
	public void CodesGiveTheirBonusOnce()
	{
		WithServer();
		string other = Guid.NewGuid().ToString();
		// Registers the other user's serial on the server so it can be redeemed.
		Post("/serialcode/checkMySerial.php", "user_id", other, "serial_code", Serial(other));
		Player();
		Start("Title");
		Run("send TitleController actionCode2", "send 1 push", "send 消 push");
		Assert.Equal("", Label("InputSerial"));
		Run("send TitleController actionCode2Close");

		// The first redemption gives 100 money and sets isIntroCodeDone. A second one shows the
		// already-invited title.
		Enter(Serial(other));
		Until(() => Shown("BonusPanel"));
		Assert.Equal("招待ボーナス", Label("BonusPanel/Title"));
		Assert.Equal(100, MyPrefs.data.money);
		Run("send BonusPanel hidePanel");
		Enter(Serial(other));
		Assert.Equal("招待済み", Label("BonusPanel/Title"));
		Run("send BonusPanel hidePanel");

		// The campaign code gives one heart item once. It is saved in usedCampaignCodes followed
		// by a colon, and a repeat entry is refused.
		Enter("20261214");
		Until(() => Shown("BonusPanel"));
		Assert.Equal("item_heart", Sprite("BonusPanel/Fig"));
		Run("send BonusPanel hidePanel");
		Enter("20261214");
		Assert.Equal("キャンペーン適用済み", Label("BonusPanel/Title"));
		Run("send BonusPanel hidePanel");

		// An unknown code gives an input error.
		Enter("12345678");
		Until(() => Shown("BonusPanel"));
		Assert.Equal("入力エラー", Label("BonusPanel/Title"));
		MyPrefs p = Saved();
		Assert.Equal(1, p.items[2]);
		Assert.True(p.isIntroCodeDone);
		Assert.Equal("20261214:", p.usedCampaignCodes);
	}

	[Fact]
	public void CodeWithoutServerIsAnInputError()
	{
		Player();
		Start("Title");
		Enter("0123456789");
		Until(() => Shown("BonusPanel"));
		Assert.Equal("入力エラー", Label("BonusPanel/Title"));
		Assert.Equal(0, MyPrefs.data.money);
	}

	[Fact]
	public void HelpOpensAndCloses()
	{
		Player();
		MyPrefs.data.showHelpFirst = true;
		Start("Title");
		Run("send TitleController actionHelp");
		Assert.True(Shown("Help"));
		// Opening help clears showHelpFirst in storage.
		Assert.False(Saved().showHelpFirst);
		Run("send TitleController actionHelpClose");
		Assert.False(Shown("Help"));
	}

	[Fact]
	public void SoundButtonsFlipTheSettings()
	{
		Player();
		Start("Title");
		// Turning SE off makes that same press silent.
		Run("send TitleController actionSE");
		Assert.Equal("bt_se_off", Sprite("SeBtn"));
		Assert.False(Played("se_btn"));
		// Once SE is back on, the press plays se_btn. After quitting, the BGM-off setting is
		// saved.
		Run("send TitleController actionBGM", "send TitleController actionSE");
		Assert.Equal("bt_music_off", Sprite("MusicBtn"));
		Assert.Equal("bt_se_on", Sprite("SeBtn"));
		Assert.True(Played("se_btn"));
		Run("quit");
		Assert.False(Saved().playBGM);
	}
}
