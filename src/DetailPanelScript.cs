/*
 * Drives a detail panel for one entry of the prefs data: setDetailPanel fills the name, a random
 * description, form and mark sprites, nine star sprites and the stamina cost, and show/hide play
 * the attached UITweener forward or backward. The panel has three sub-views, with type1 as the
 * main one and type2 and type3 as confirmations. showType2 and showType3 swap type1 for one of
 * them, and the pushBtn handlers swap back. pushBtnYES2 closes the panel and opens the map's shop,
 * while pushBtnYES3 spends 100 money to set stamina to 100 and starts the game through
 * MapScript.goGame2.
 */
using UnityEngine;
using System.Collections;

public class DetailPanelScript : MonoBehaviour {

	public GameObject pr_name;
	public GameObject pr_caption;
	public GameObject pr_form;
	public GameObject pr_mark;
	public UISprite star11;
	public UISprite star12;
	public UISprite star13;
	public UISprite star21;
	public UISprite star22;
	public UISprite star23;
	public UISprite star31;
	public UISprite star32;
	public UISprite star33;
	public UILabel staminaLabel1;
	public UILabel staminaLabel2;
	public UILabel staminaLabel3;
	public GameObject type1;
	public GameObject type2;
	public GameObject type3;
	public UILabel type2Label;
	public UILabel type3Label;
	/// <summary>
	/// Set by show/hide, so it reflects the last requested tween direction, not whether the
	/// animation has finished.
	/// </summary>
	public bool isShowDetailPanel;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void showDetailPanel(){

		// Showing always resets to the type1 view, so a type2 or type3 view left open earlier is
		// not shown again.
		NGUITools.SetActive (type1, true);
		NGUITools.SetActive (type2, false);
		NGUITools.SetActive (type3, false);

		UITweener anim = GetComponent<UITweener>();
		anim.Play (true);
		isShowDetailPanel = true;
	}
	
	public void hideDetailPanel(){
		
		UITweener anim = GetComponent<UITweener>();
		anim.Play (false);
		isShowDetailPanel = false;
	}

	public void setDetailPanel(int target, string strTarget){
		string s = GameObject.Find ("MainController").GetComponent<Survivor> ().prefsInfo;
		IDictionary prefData = (IDictionary)MiniJSON.Json.Deserialize(s);
		IDictionary prefInfo = (IDictionary)prefData[strTarget];
		pr_name.GetComponent<UILabel>().text = (string)prefInfo["name"];
		// The integer Random.Range excludes its upper bound, so this picks one of desc1 to desc5.
		pr_caption.GetComponent<UILabel>().text = (string)prefInfo["desc" + Random.Range(1,6)];
		pr_form.GetComponent<UISprite>().spriteName = System.String.Format("pr{0}form", strTarget);
		pr_form.GetComponent<UISprite>().CalculateBounds();
		pr_mark.GetComponent<UISprite>().spriteName = System.String.Format("pr{0}mark", strTarget);
		
		// The stars read MyPrefs.data.targetPrefID rather than the target parameter, so
		// targetPrefID must already name the same entry. The second index 0, 1, 2 selects the row
		// of stars.
		star11.spriteName = MyPrefs.data.prefsInfo [MyPrefs.data.targetPrefID , 0].isGetStar1 ? "star_on": "star_off";
		star12.spriteName = MyPrefs.data.prefsInfo [MyPrefs.data.targetPrefID , 0].isGetStar2 ? "star_on": "star_off";
		star13.spriteName = MyPrefs.data.prefsInfo [MyPrefs.data.targetPrefID , 0].isGetStar3 ? "star_on": "star_off";
		star21.spriteName = MyPrefs.data.prefsInfo [MyPrefs.data.targetPrefID , 1].isGetStar1 ? "star_on": "star_off";
		star22.spriteName = MyPrefs.data.prefsInfo [MyPrefs.data.targetPrefID , 1].isGetStar2 ? "star_on": "star_off";
		star23.spriteName = MyPrefs.data.prefsInfo [MyPrefs.data.targetPrefID , 1].isGetStar3 ? "star_on": "star_off";
		star31.spriteName = MyPrefs.data.prefsInfo [MyPrefs.data.targetPrefID , 2].isGetStar1 ? "star_on": "star_off";
		star32.spriteName = MyPrefs.data.prefsInfo [MyPrefs.data.targetPrefID , 2].isGetStar2 ? "star_on": "star_off";
		star33.spriteName = MyPrefs.data.prefsInfo [MyPrefs.data.targetPrefID , 2].isGetStar3 ? "star_on": "star_off";

		int needStamina = 0;
		// When the target's prefNo is 0, the cost is looked up at the number of cleared entries
		// among 1 to 47 (column 0); otherwise it is looked up at prefNo. Example: prefNo 0 with 5
		// cleared entries gives needStamina[5].
		int prefNo = MyPrefs.data.prefsInfo[target, 0].prefNo;
		if (prefNo == 0){
			int nextNo = 0;
			for(int i = 1; i <= 47; i++){
				if (MyPrefs.data.prefsInfo [i, 0].isClear == true){
					nextNo++;
				}
			}
			MyDebug.Log ("nextNo:" + nextNo);
			needStamina = StaminaList.needStamina[nextNo];
		}else{
			MyDebug.Log ("prefNo:" + prefNo);
			needStamina = StaminaList.needStamina[prefNo];
		}

		staminaLabel1.text = "スタミナ" + needStamina;
		staminaLabel2.text = "スタミナ" + needStamina;
		staminaLabel3.text = "スタミナ" + needStamina;

		// On the player's own entry (ownPref), the three difficulty buttons in type1 are hidden;
		// on any other entry they are shown.
		if (target == MyPrefs.data.ownPref) {
			NGUITools.SetActive (type1.transform.Find ("1easy").gameObject, false);
			NGUITools.SetActive (type1.transform.Find ("2normal").gameObject, false);
			NGUITools.SetActive (type1.transform.Find ("3hard").gameObject, false);
		} else {
			NGUITools.SetActive (type1.transform.Find ("1easy").gameObject, true);
			NGUITools.SetActive (type1.transform.Find ("2normal").gameObject, true);
			NGUITools.SetActive (type1.transform.Find ("3hard").gameObject, true);
		}
	}

	public void showType2(){
		NGUITools.SetActive (type1, false);
		NGUITools.SetActive (type2, true);
	}

	public void showType3(){
		// Only 0 and 1 are checked; any other targetDifficulty value gets the 上級 text.
		if (MyPrefs.data.targetDifficulty == 0) {
			type3Label.text = "スタミナが足りません。\nボーン100個でスタミナを回復して\n初級に入りますか？";
		} else if (MyPrefs.data.targetDifficulty == 1) {
			type3Label.text = "スタミナが足りません。\nボーン100個でスタミナを回復して\n中級に入りますか？";
		} else {
			type3Label.text = "スタミナが足りません。\nボーン100個でスタミナを回復して\n上級に入りますか？";
		}
		NGUITools.SetActive (type1, false);
		NGUITools.SetActive (type3, true);
	}

	public void pushBtnNo2(){
		NGUITools.SetActive (type1, true);
		NGUITools.SetActive (type2, false);
	}

	public void pushBtnYES2(){
		NGUITools.SetActive (type1, true);
		NGUITools.SetActive (type2, false);
		hideDetailPanel ();
		GameObject.Find ("Map").GetComponent<MapScript> ().showBornShop ();
	}


	public void pushBtnNo3(){
		NGUITools.SetActive (type1, true);
		NGUITools.SetActive (type3, false);
	}

	public void pushBtnYES3(){
		// With less than 100 money nothing happens: the type3 view stays open and no sound plays.
		if (MyPrefs.data.money >= 100) {
			NGUITools.SetActive (type1, true);
			NGUITools.SetActive (type3, false);
			MyPrefs.data.money -= 100;
			MyPrefs.data.stamina = 100;
			MyPrefs.data.Save ();
			GameObject.Find ("Map").GetComponent<MapScript> ().goGame2 ();
		}
	}
}
