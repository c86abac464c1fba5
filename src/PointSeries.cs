/*
 * Shows a number at a given position, floats it up at 1 unit per second and hides it after
 * DispTime seconds. init hides it, and each disp call restarts the timer.
 */
using UnityEngine;

public class PointSeries : MonoBehaviour {

	public float DispTime = 0.5f;
	public TextMesh myTxt;

	private float tm;
	private bool isDisp;

	public void init() {
		isDisp = false;
		gameObject.SetActive( isDisp );
	}

	public void disp( int point , Vector3 pos) {
		tm = 0f;
		isDisp = true;
		myTxt.text = point.ToString();
		transform.position = pos;
		gameObject.SetActive( isDisp );
	}

	// Update is called once per frame
	void Update () {
		if( ! isDisp ) { return; }

		transform.position += Vector3.up * 1f * Time.deltaTime;

		tm += Time.deltaTime;
		if( tm >= DispTime ) {
			isDisp = false;
			gameObject.SetActive( isDisp );
		}
	}
}
