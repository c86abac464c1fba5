/*
 * Browses products of cleared entries, showing a name and description from JSON and a rotating 3D
 * model loaded from an AssetBundle and seen through productCamera. Enabling turns the camera on,
 * shows product 1 of lastClearPref and starts rotation; disabling destroys the model and turns the
 * camera off. The left and right buttons step to the previous or next cleared entry with
 * wraparound, and buttons 1 to 4 pick the product within the current entry. Every selection goes
 * through setLabel, which fills the labels and starts LoadCoroutine to replace dispObj.
 */
using UnityEngine;
using System.Collections;

public class DisplayProductListScript : MonoBehaviour {

	public Camera productCamera;
	private GameObject dispObj;
	public UILabel title;
	public UILabel productTitle;
	public UILabel productDesc;

	private bool isRotate = false;
	private int currentPrefID;

	void OnEnable(){
		MyDebug.Log("OnEnable");
		productCamera.enabled = true;
		dispFirst ();
		isRotate = true;
	}
	
	void OnDisable(){
		MyDebug.Log("OnDisable");
		Destroy (dispObj);
		productCamera.enabled = false;
		isRotate = false;
	}	
	
	// Use this for initialization
	void Start () {
		// Fits the viewport relative to 16:9, with x and width fixed. On a 4:3 window the ratio is
		// 0.75, so height = 0.5*0.75 = 0.375 and y = 0.25*0.75 + (1.778-1.333)/2/1.778 =
		// 0.1875+0.125 = 0.3125.
		float targetaspect = 16f / 9f;
		float windowaspect = (float)Screen.width / Screen.height;
		Rect newRect = new Rect (0.195F,0.25F * windowaspect / targetaspect + (targetaspect - windowaspect) / 2f / targetaspect,0.28F,0.5F * windowaspect / targetaspect);
		productCamera.rect = newRect;
	}
	
	// Update is called once per frame
	void Update () {
		if (isRotate){
			if (dispObj != null){
				// One degree per frame, so the turning speed follows the frame rate.
				dispObj.transform.Rotate(Vector3.up,1);	
			}
		}
	}

	public void dispFirst(){
		currentPrefID = MyPrefs.data.lastClearPref;
		setLabel(currentPrefID, 1);
	}

	public void pushBtnLeft(){
		GameObject.Find ("MyMainSound").GetComponent<MyMainSound>().playSeBtn();
		// Searches down for a cleared entry in column 0, then wraps from 47 down to the current
		// one, which may land on the current entry again. Example: current 3 with {3, 10} cleared
		// checks 2 and 1, then finds 10.
		for (int i = currentPrefID - 1; i >= 1; i--) {
			if (MyPrefs.data.prefsInfo [i, 0].isClear == true) {
				currentPrefID = i;
				setLabel(currentPrefID , 1);
				return;
			}
		}
		for (int i = 47; i >= currentPrefID; i--) {
			if (MyPrefs.data.prefsInfo [i, 0].isClear == true) {
				currentPrefID = i;
				setLabel(currentPrefID , 1);
				return;
			}
		}
	}
	
	public void pushBtnRight(){
		GameObject.Find ("MyMainSound").GetComponent<MyMainSound>().playSeBtn();
		// Mirror of pushBtnLeft: searches up to 47, then wraps from 1 up to the current entry.
		for (int i = currentPrefID + 1; i <= 47; i++) {
			if (MyPrefs.data.prefsInfo [i, 0].isClear == true) {
				currentPrefID = i;
				setLabel(currentPrefID , 1);
				return;
			}
		}
		for (int i = 1; i <= currentPrefID; i++) {
			if (MyPrefs.data.prefsInfo [i, 0].isClear == true) {
				currentPrefID = i;
				setLabel(currentPrefID , 1);
				return;
			}
		}
	}

	public void pushBtn1(){
		GameObject.Find ("MyMainSound").GetComponent<MyMainSound>().playSeBtn();
		setLabel(currentPrefID, 1);
	}
	
	public void pushBtn2(){
		GameObject.Find ("MyMainSound").GetComponent<MyMainSound>().playSeBtn();
		setLabel(currentPrefID, 2);
	}
	
	public void pushBtn3(){
		GameObject.Find ("MyMainSound").GetComponent<MyMainSound>().playSeBtn();
		setLabel(currentPrefID, 3);
	}
	
	public void pushBtn4(){
		GameObject.Find ("MyMainSound").GetComponent<MyMainSound>().playSeBtn();
		setLabel(currentPrefID, 4);
	}

	public void setLabel(int prefID, int productIdx){
		string s = GameObject.Find ("MainController").GetComponent<Survivor> ().productsInfo; 
		IDictionary productData = (IDictionary)MiniJSON.Json.Deserialize(s);
		// Keys are two-digit zero-padded: prefID 7 and productIdx 2 read "07" and "02" and give
		// the load key "07_02".
		IDictionary productInfo = (IDictionary)productData[System.String.Format("{0:D2}", prefID)];
		IDictionary product = (IDictionary)productInfo[System.String.Format("{0:D2}", productIdx)];
		productTitle.text = (string)product["name"];
		productDesc.text = (string)product["desc"];

		s = GameObject.Find ("MainController").GetComponent<Survivor> ().prefsInfo;
		IDictionary prefData = (IDictionary)MiniJSON.Json.Deserialize(s);
		IDictionary prefInfo = (IDictionary)prefData[System.String.Format("{0:D2}", prefID)];
		title.text = (string)prefInfo["name"] + "の名産品図鑑";

		string loadSource = System.String.Format("{0:D2}_{1:D2}", prefID,productIdx);
		// Earlier loads are not stopped here, so when loads overlap, whichever finishes last sets
		// dispObj.
		StartCoroutine("LoadCoroutine", loadSource);
	}

	private IEnumerator LoadCoroutine(string key){
		MyDebug.Log ("LoadCoroutine:"+key);
		//Version versionはプロジェクト定義
		//Cachingするバージョンを0，1，2などとして行ったり来たりすると，
		//Cachingではなく再ダウンロードされて容量を食うので，
		//キャッシングのバージョンは固定し，サーバ側をリネームにて対応する
		//今回はバージョンは1で固定する
		string loadUrl = "https://game-server.example/meisanFigure/pref" + key.Substring(0,2);
		loadUrl += ".Android.unity3d";
		
		//指定URLからAssetBundleをダウンロードをして，同じ引数が来た時はDLしないようにキャッシュする
		//ハッシュ値を一緒に指定すれば，キャッシングのバージョンを指定できる
		//よろしくないバージョンが指定されていれば，自動的に再ダウンロードされる
		using (WWW www = WWW.LoadFromCacheOrDownload (loadUrl, 1))
		{
			Debug.Log ("Loading " + loadUrl);
			yield return www;
			
			Debug.Log ("Loaded " + loadUrl);
			
			AssetBundle assetBundle = www.assetBundle;
			// The old model is destroyed before the error check, so a failed load leaves no model
			// shown.
			if( dispObj != null )
			{
				Destroy(dispObj);
				dispObj = null;
			}
			if (www.error != null) {
				MyDebug.Log(www.error);
				yield break;
			}
			dispObj = (GameObject)Instantiate( assetBundle.Load("obj"+key,typeof(GameObject)) );
			dispObj.transform.position = new Vector3(0,8000,3);
			// Unload(false) releases the bundle but keeps the instantiated object alive.
			assetBundle.Unload(false);
			www.Dispose();
		}
	}
}
