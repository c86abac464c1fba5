/*
 * Sends serial-code checks to a server and shows the outcome on the bonus panel of the
 * TitleController object. checkMySerial derives a code from the player's own userID and shows an
 * intro bonus when the server returns a positive number. checkOtherSerial submits a code the
 * player entered and shows either an input bonus or an error. Both wait up to ten seconds through
 * the timeout helper and find the panel with GameObject.Find on each use.
 */
using UnityEngine;
using System.Collections;

public class PostSerial : MonoBehaviour {

	public PostSerial () {
		
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void checkMySerial() {
		StartCoroutine("_checkMySerial");
	}
	
	private IEnumerator _checkMySerial() {
		
		// Needs a userID whose first 8 characters are hex. They are read as a base-16 uint and
		// written as ten zero-padded decimal digits, so 0000001A gives 26 and then 0000000026.
		uint serial = System.Convert.ToUInt32(MyPrefs.data.userID.Substring(0,8), 16);
		string serialStr = string.Format("{0:D10}", serial);
		
		WWWForm form = new WWWForm();
		form.AddField("user_id", MyPrefs.data.userID);
		form.AddField("serial_code", serialStr);
		
		MyDebug.Log("user_id:" + MyPrefs.data.userID);
		MyDebug.Log("serial_code:" + serialStr);

		WWW www = new WWW( "http://game-server.example/serialcode/checkMySerial.php", form);
		
		yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, 10.0f));
		if(www.error != null) {
			MyDebug.Log(www.error);
		} else if(www.isDone) {
			MyDebug.Log(www.text);
			// The reply must be a bare integer, or int.Parse throws; zero or a negative value
			// shows nothing.
			int retVal = int.Parse(www.text);
			if(retVal > 0) {
				NGUITools.SetActive(GameObject.Find("TitleController").GetComponent<TitleController>().bonusGO, true);
				GameObject.Find("TitleController").GetComponent<TitleController>().bonusGO.GetComponent<BonusPanelScript>().showIntroBonus(retVal);
			}
		}
	}
	
	public void checkOtherSerial(string serial) {
		StartCoroutine("_checkOtherSerial", serial);
	}
	
	private IEnumerator _checkOtherSerial(string serial) {
		string my_user_id = MyPrefs.data.userID;
		
		WWWForm form = new WWWForm();
		form.AddField("my_user_id", my_user_id);
		form.AddField("serial_code", serial);
		
		MyDebug.Log("my_user_id:" + my_user_id);
		MyDebug.Log("serial_code:" + serial);

		WWW www = new WWW( "http://game-server.example/serialcode/checkOtherSerial.php", form);
		
		yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, 10.0f));
		if(www.error != null) {
			// A request error also shows the error panel here, whereas checkMySerial only logs it.
			MyDebug.Log(www.error);
			
			NGUITools.SetActive(GameObject.Find("TitleController").GetComponent<TitleController>().bonusGO, true);
			GameObject.Find("TitleController").GetComponent<TitleController>().bonusGO.GetComponent<BonusPanelScript>().showError();

		} else if(www.isDone) {
			MyDebug.Log(www.text);
			if(www.text.Length > 0) {
				// A valid reply has exactly three colon-separated parts: for example, 3:x:y gives
				// item 3, with x and y passed on. A negative first part, a wrong part count or an
				// empty reply shows the error panel.
				string[] retVal = www.text.Split (':');
				if(retVal.Length==3) {
					int itemId = int.Parse(retVal[0]);
					if(itemId >= 0) {
						NGUITools.SetActive(GameObject.Find("TitleController").GetComponent<TitleController>().bonusGO, true);
						GameObject.Find("TitleController").GetComponent<TitleController>().bonusGO.GetComponent<BonusPanelScript>().showInputBonus(itemId, retVal[1], retVal[2]);
					}
					else {
						NGUITools.SetActive(GameObject.Find("TitleController").GetComponent<TitleController>().bonusGO, true);
						GameObject.Find("TitleController").GetComponent<TitleController>().bonusGO.GetComponent<BonusPanelScript>().showError();
					}
				}
				else {
					NGUITools.SetActive(GameObject.Find("TitleController").GetComponent<TitleController>().bonusGO, true);
					GameObject.Find("TitleController").GetComponent<TitleController>().bonusGO.GetComponent<BonusPanelScript>().showError();
				}
			}
			else {
				NGUITools.SetActive(GameObject.Find("TitleController").GetComponent<TitleController>().bonusGO, true);
				GameObject.Find("TitleController").GetComponent<TitleController>().bonusGO.GetComponent<BonusPanelScript>().showError();
			}
		}
	}

	private IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout) {
		float requestTime = Time.time;
		while(!www.isDone) {
			if(Time.time - requestTime < timeout) {
				yield return null;
			}
			else {
				UnityEngine.Debug.LogWarning("TimeOut");
				break;
			}
		}
		yield return null;
	}
}
