using UnityEngine;

public class _DebugFPS : MonoBehaviour {

	private float tm;
	private int   cnt;

	// Use this for initialization
	void Start () {
		tm = 0;
		cnt = 0;
	}
	
	// Update is called once per frame
	void Update () {
		tm += Time.deltaTime;
		cnt ++;
		// Counts frames per second; subtracting 1 keeps the leftover fraction for the next second.
		if( tm >= 1 ) {
			tm -= 1;
			guiText.text = "[" + cnt.ToString() +"]";
			cnt = 0;
		}
	}
}
