/*
 * Posts a score as a form to a ranking server, together with the target ID, difficulty, user ID
 * and nickname from MyPrefs.data. It then logs the reply or the error, and stops waiting after ten
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class PostScore : MonoBehaviour {

	public PostScore () {
		
	}
	
    void Awake () {
		// Keeps this object across scene loads, so a post in flight is not cut off by a scene
		// change.
		DontDestroyOnLoad(gameObject);
    }

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void postScore(long score) {
		StartCoroutine("RequestWWW", score);
	}
	
	private IEnumerator RequestWWW(long score) {
		WWWForm form = new WWWForm();
        form.AddField( "pref_id", MyPrefs.data.targetPrefID );
		form.AddField( "pref_difficulty", MyPrefs.data.targetDifficulty );
		form.AddField( "user_id", MyPrefs.data.userID );
		form.AddField( "nick_name", MyPrefs.data.nickName );
        form.AddField( "score", score.ToString() );

		WWW www = new WWW( "http://game-server.example/ranking/post.php", form);

		yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, 10.0f));
		if(www.error != null) {
			MyDebug.Log(www.error);
		} else if(www.isDone) {
			MyDebug.Log(www.text);
		}

	}

	private IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout) {
		float requestTime = Time.time;
		while(!www.isDone) {
			// The wait is measured with Time.time, which follows the time scale. On timeout the
			// loop just stops waiting, and the caller logs nothing unless an error was set.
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
