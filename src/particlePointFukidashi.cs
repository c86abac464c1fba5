/*
 * After Init, shows "+point" and floats it upward at one unit per second, then destroys it once
 * endTime passes (0.2 seconds by default).
 */
using UnityEngine;

public class particlePointFukidashi : MonoBehaviour {

	
	public TextMesh txtmesh;
	private float tm;
	public float endTime = 0.20f;

	void Init(int point){
		tm = 0.0f;
		txtmesh.text = "+" + point.ToString();
	}
	 void Update () {
		
		tm += Time.deltaTime;
		
		transform.position += (Vector3.up * 1.0f * Time.deltaTime);
		
		if(tm >= endTime){
			Destroy(gameObject);	
		}
	}
}
