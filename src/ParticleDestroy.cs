using UnityEngine;

public class ParticleDestroy : MonoBehaviour {

	public float endTime;

	private float tm;

	// Use this for initialization
	void Start () {
		tm = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Destroys the object once endTime seconds have passed since Start.
		tm += Time.deltaTime;
		if( tm >= endTime ) { Destroy( gameObject ); }
	}
}
