/*
 * Shows a number on a TextMesh for DispTime seconds after disp, then hides the object. init hides
 * it up front, and a repeated disp restarts the timer.
 */
using UnityEngine;

public class PointChain : MonoBehaviour {

	public float DispTime = 0.5f;
	public TextMesh myTxt;

	private float tm;
	private bool isDisp;

	public void init() {
		isDisp = false;
		gameObject.SetActive( isDisp );
	}

	public void disp( int point ) {
		tm = 0f;
		isDisp = true;
		myTxt.text = point.ToString();
		gameObject.SetActive( isDisp );
	}

	// Update is called once per frame
	void Update () {
		if( ! isDisp ) { return; }

		tm += Time.deltaTime;
		if( tm >= DispTime ) {
			isDisp = false;
			gameObject.SetActive( isDisp );
		}
	}
}
