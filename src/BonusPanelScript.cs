/*
 * Fills one shared popup panel with either a reward message or an error message, and for rewards
 * also applies the reward to the saved player data and saves it at once. Each show method sets the
 * title, body, count label and icon, and records in isNextCheck whether closing the panel should
 * lead to a further serial check. hidePanel deactivates the panel and then, when that flag is set,
 * calls checkMySerial on the PostSerial component of TitleController, so a login bonus is followed
 * by that check.
 */
using UnityEngine;

public class BonusPanelScript : MonoBehaviour {

	public UILabel Title;
	public UILabel Text;
	public UILabel Num;
	public UISprite Fig;
	/// <summary>
	/// Set to true only by showLoginBonus; every other show method clears it, so only a login bonus
	/// chains into the serial check when hidePanel runs.
	/// </summary>
	private bool isNextCheck;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void showLoginBonus(){
		isNextCheck = true;
		int day = MyPrefs.data.howManyLoginDays;
		Title.text = "ログインボーナス";
		Text.text = "毎日遊んでくれてありがとうございます。\n" + day + "日目のログインボーナスをお送りします。";
		Num.text = System.String.Format("x{0:D2}", 1);
		int idx = -1;
		// The reward repeats every ten days by day%10 and maps to an index shared with
		// DisplayItemScript.imageName and MyPrefs.data.items. Days ending in 0 give 100 money with
		// the item_bone sprite instead. Example: day 12 gives 12%10 = 2, so idx 3 (item_slicebom).
		switch (day%10){
			case 1:
				idx = 0;
				break;
			case 2:
				idx = 3;
				break;
			case 3:
				idx = 1;
				break;
			case 4:
				idx = 5;
				break;
			case 5:
				idx = 2;
				break;
			case 6:
				idx = 6;
				break;
			case 7:
				idx = 4;
				break;
			case 8:
				idx = 8;
				break;
			case 9:
				idx = 7;
				break;
			case 0:
				idx = 99;
				break;
		}
		if (idx == 99){
			Fig.spriteName = "item_bone";
			MyPrefs.data.money += 100;
			MyPrefs.data.Save();
		}else{
			Fig.spriteName = DisplayItemScript.imageName[idx];
			MyPrefs.data.items[idx]++;
			MyPrefs.data.Save();
		}
	}

	public void showError(){
		GameObject.Find("MyMainSound").GetComponent<MyMainSound> ().playSeNg ();
		isNextCheck = false;
		Title.text = "入力エラー";
		Text.text = "入力に誤りがあるか、サーバーが応答していません。後ほど再度お試し下さい。";
		Num.text = System.String.Empty;
		Fig.spriteName = System.String.Empty;
	}

	public void showError2(){
		GameObject.Find("MyMainSound").GetComponent<MyMainSound> ().playSeNg ();
		isNextCheck = false;
		Title.text = "招待済み";
		Text.text = "既に招待されています。";
		Num.text = System.String.Empty;
		Fig.spriteName = System.String.Empty;
	}

	public void showError3(){
		GameObject.Find("MyMainSound").GetComponent<MyMainSound> ().playSeNg ();
		isNextCheck = false;
		Title.text = "キャンペーン適用済み";
		Text.text = "既にキャンペーンは適用されています。";
		Num.text = System.String.Empty;
		Fig.spriteName = System.String.Empty;
	}

	public void showInputBonus(int itemId, string serial, string type){
		isNextCheck = false;
		MyDebug.Log ("itemId:" + itemId);
		MyDebug.Log ("serial:" + serial);
		MyDebug.Log ("type:" + type);
		Title.text = "招待ボーナス";
		Text.text = "コード入力ありがとうございます。";
		Num.text = System.String.Format("x{0:D2}", 1);
		// Only "type1" and "type2" change data; any other type leaves the icon as it was and
		// grants nothing. type1 adds 100 money and sets isIntroCodeDone, while type2 adds one of
		// the item at itemId and appends the serial plus ":" to usedCampaignCodes.
		if (type == "type1") {
			Fig.spriteName = "item_bone";
			MyPrefs.data.money += 100;
			MyPrefs.data.isIntroCodeDone = true;
			MyPrefs.data.Save ();
		} else if (type == "type2") {
			Fig.spriteName = DisplayItemScript.imageName [itemId];
			MyPrefs.data.items[itemId]++;
			MyPrefs.data.usedCampaignCodes = MyPrefs.data.usedCampaignCodes + serial + ":";
			MyPrefs.data.Save ();
		}
	}

	public void showIntroBonus(int count){
		isNextCheck = false;
		MyDebug.Log ("showIntroBonus");
		Title.text = "招待ボーナス";
		if (count == 1){
			Text.text = "ご紹介頂きありがとうございます。";
			Num.text = System.String.Format("x{0:D2}", count);
		}else if(count > 1){
			Text.text = System.String.Format("{0:D1}", count) + "人にご紹介頂きありがとうございます。";
			Num.text = System.String.Format("x{0:D2}", count);
		}else{
			Text.text = System.String.Empty;
			Num.text = System.String.Empty;
		}
		Fig.spriteName = "item_bone";
		// Money grows by count*100 in every branch, e.g. count 3 shows "3人…" and "x03" and adds
		// 300.
		MyPrefs.data.money += count * 100;
		MyPrefs.data.Save ();
	}

	public void hidePanel(){
		NGUITools.SetActive (gameObject, false);
		if (isNextCheck) {
			GameObject.Find ("TitleController").GetComponent<PostSerial>().checkMySerial();
		}
	}
}
