// The Title scene: only the objects, components and Inspector values that its scripts look up or bind.
using UnityEngine;

public static class TitleScene
{
	/// <summary>
	/// Each character of this string becomes one name key, named after that character.
	/// </summary>
	public const string Kana = "あいうえおかきくけこさしすせそたちつてとなにぬねのはひふへほまみむめもやゆよらりるれろわをん";

	public static void Register() { Engine.RegisterScene("Title", Build); }

	static void Build()
	{
		// The list button template is built as a scene object with a UILabel and then registered
		// as the Select1ListBtn prefab.
		GameObject btn = Make.Obj("Select1ListBtn");
		btn.AddComponent<UILabel>();
		Engine.RegisterPrefab("Select1ListBtn", btn);

		GameObject tcGO = Make.Obj("TitleController");
		TitleController tc = tcGO.AddComponent<TitleController>();
		tcGO.AddComponent<Survivor>();
		tcGO.AddComponent<PostSerial>();
		Make.Sound();
		Make.Obj("PostScore").AddComponent<PostScore>();

		GameObject panel = Make.Obj("Panel", Make.UIRoot());
		panel.AddComponent<chgScreenSizeNGUI>();

		// Loading is the only panel left active; every other panel under Panel is built hidden.
		tc.loadingGO = Make.Obj("Loading", panel);
		tc.loadingSlider = Make.Obj("LoadingSlider", tc.loadingGO).AddComponent<UISlider>();
		tc.loadFailGO = Make.Hidden(Make.Obj("LoadFail", panel));
		Make.Label("Message", tc.loadFailGO, "読み込みに失敗しました");

		tc.titleGO = Make.Hidden(Make.Obj("Title", panel));
		tc.musicBtn = Make.Button("MusicBtn", tc.titleGO);
		tc.seBtn = Make.Button("SeBtn", tc.titleGO);

		tc.bonusGO = Make.Hidden(Make.Obj("BonusPanel", panel));
		BonusPanelScript bonus = tc.bonusGO.AddComponent<BonusPanelScript>();
		bonus.Title = Make.Label("Title", tc.bonusGO);
		bonus.Text = Make.Label("Text", tc.bonusGO);
		bonus.Num = Make.Label("Num", tc.bonusGO);
		bonus.Fig = Make.Sprite("Fig", tc.bonusGO);

		tc.select1GO = Make.Hidden(Make.Obj("Select1", panel));
		tc.Select1ScrollView = Make.Obj("Select1ScrollView", tc.select1GO);
		tc.Select1List = Make.Obj("Select1List", tc.Select1ScrollView);
		tc.Select1List.AddComponent<UIGrid>();

		tc.select2GO = Make.Hidden(Make.Obj("Select2", panel));
		tc.defaltName = Make.Label("DefaultName", tc.select2GO).gameObject;
		tc.inputNameLabel = Make.Label("InputName", tc.select2GO);
		GameObject kana = Make.Obj("NameKeys", tc.select2GO);
		// The name pad gets one key per character of Kana, then four extra keys, all with
		// isSerialMode false.
		foreach (char c in Kana) Key(c.ToString(), kana, false);
		foreach (string k in new[] { "゛", "゜", "小文字", "消" }) Key(k, kana, false);

		tc.serialCodeGO = Make.Hidden(Make.Obj("SerialCode", panel));
		tc.mySerialLabel = Make.Label("MySerial", tc.serialCodeGO);
		tc.serialCodeGO2 = Make.Hidden(Make.Obj("SerialCode2", panel));
		tc.inputSerialLabel = Make.Label("InputSerial", tc.serialCodeGO2);
		GameObject pad = Make.Obj("SerialKeys", tc.serialCodeGO2);
		// The serial pad gets the digits 0 to 9 and an erase key, with isSerialMode true.
		for (int i = 0; i <= 9; i++) Key(i.ToString(), pad, true);
		Key("消", pad, true);

		tc.helpGO = Make.Hidden(Make.Obj("Help", panel));
		Make.Label("HelpText", tc.helpGO, "ヘルプ");
		tc.mySound = GameObject.Find("MyMainSound").GetComponent<MyMainSound>();
	}

	static void Key(string key, GameObject parent, bool serial)
	{
		// The key text serves both as the object's name and as b.key, and its UILabel sits on the
		// same object.
		GameObject go = Make.Obj(key, parent);
		TitleInputNameBtn b = go.AddComponent<TitleInputNameBtn>();
		b.key = key;
		b.label = go.AddComponent<UILabel>();
		b.isSerialMode = serial;
	}
}
