/*
 * Shows up to 100 ranking rows for the current target entry and difficulty, fetched from the
 * ranking server as a JSON list. On each enable it makes sure 100 row objects exist under
 * RankListGrid and hides every name and score label. It then requests the data with a 10-second
 * timeout and fills the rows in order.
 */
using System.Collections;
using UnityEngine;

public class DisplayRankingScript : MonoBehaviour {
	
	public UILabel rankingTitle;
	public GameObject[] rankDesps;
	
	void OnEnable(){
		MyDebug.Log("OnEnable");
		initRanking();
		refresh();
	}
	
	void Start () {
	}
	
	void Update () {
	}
	
	private void initRanking(){
		GameObject target = GameObject.Find ("RankListGrid");
		// Builds rows only when the grid holds exactly its three scene-placed rows. Rows 4 to 100
		// are cloned from the Rank_Desp resource and labelled "No.004" and so on, and the grid is
		// repositioned once afterwards.
		if (target.transform.childCount == 3) {
			GameObject org = (GameObject)Resources.Load("Rank_Desp");
			rankDesps = new GameObject[100];
			rankDesps[0] = GameObject.Find ("Rank_Desp1");
			rankDesps[1] = GameObject.Find ("Rank_Desp2");
			rankDesps[2] = GameObject.Find ("Rank_Desp3");
			for (int i=4; i<=100; i++){
				GameObject newObj = (GameObject)Instantiate(org);
				rankDesps[i-1] = newObj;
				newObj.name = "Rank_Desp" + i;
				newObj.transform.Find("no").GetComponent<UILabel>().text = "No." + System.String.Format("{0:D3}",i);
				newObj.transform.parent = target.transform; 
				newObj.transform.localScale = new Vector3(1,1,1);
			}
			target.GetComponent<UIGrid>().Reposition();
		}
	}
	
	private void refresh(){
		string difficulty = System.String.Empty;
		if (MyPrefs.data.targetDifficulty == 0) {
			difficulty = "初級";
		} else if (MyPrefs.data.targetDifficulty == 1) {
			difficulty = "中級";
		} else {
			difficulty = "上級";
		}
		string s = GameObject.Find ("MainController").GetComponent<Survivor> ().prefsInfo;
		IDictionary prefData = (IDictionary)MiniJSON.Json.Deserialize(s);
		IDictionary prefInfo = (IDictionary)prefData[System.String.Format("{0:D2}", MyPrefs.data.targetPrefID)];
		rankingTitle.text = "ランキング " + (string)prefInfo["name"] + ":" + difficulty;

		for(int i=1; i<=100;i++ ){
			// Hiding every row first keeps rows from an earlier request from staying visible when
			// the new list is shorter or the request fails.
			rankDesps[i-1].transform.Find("name").GetComponent<UILabel>().enabled = false;
			rankDesps[i-1].transform.Find("score").GetComponent<UILabel>().enabled = false;
		}
		
		StartCoroutine(RequestWWW());
	}
	
	private IEnumerator RequestWWW()
	{
		var www = new WWW("http://game-server.example/ranking/get.php?pref_id=" + MyPrefs.data.targetPrefID  + "&pref_difficulty=" + MyPrefs.data.targetDifficulty);
		
		// timeoutのチェックを10秒の場合を始める
		yield return StartCoroutine(ResponceCheckForTimeOutWWW(www,10f));
		if (www.error != null)
		{
			MyDebug.Log (www.error);
		}else if (www.isDone){
			MyDebug.Log(www.text);
			
			// Each element holds nick_name and score. MiniJSON yields integers as long, hence the
			// long-then-int cast, and the score is padded to 8 digits, e.g. 1234 shows "00001234".
			// Entries past 100 are ignored.
			IList rank = (IList)MiniJSON.Json.Deserialize(www.text);
			
			for (int i = 1;i <= rank.Count;i++){
				if (i > 100) break;
				IDictionary info = (IDictionary)rank[i - 1];
				rankDesps[i-1].transform.Find("name").GetComponent<UILabel>().enabled = true;
				rankDesps[i-1].transform.Find("name").GetComponent<UILabel>().text = (string)info["nick_name"];
				rankDesps[i-1].transform.Find("score").GetComponent<UILabel>().enabled = true;
				rankDesps[i-1].transform.Find("score").GetComponent<UILabel>().text = System.String.Format("{0:D8}", (int)((long)info["score"]));
			}
		}
	}
	
	private IEnumerator ResponceCheckForTimeOutWWW(WWW www ,float timeout) {
		float requestTime = Time.time;
		
		// Yields each frame until the request is done or the timeout passes. A timeout only ends
		// the wait, so RequestWWW fills rows only if isDone is true.
		while (false == www.isDone){
			if (Time.time - requestTime < timeout){
				yield return null;
			}else{
				Debug.LogWarning("TimeOut");
				break;
			}
		}
		yield return null;
	}
}
