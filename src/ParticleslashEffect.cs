/*
 * Draws a slash streak by moving a trail-renderer object in a straight line over _MoveTime
 * seconds. The object is destroyed once the trail has had TrTime more to fade. SlashStart or
 * SlashStart2 must run first, because Update idles while Status is 0.
 */
using UnityEngine;

public class ParticleslashEffect : MonoBehaviour {

	public float _MoveTime = 0.05f;
	public float _MoveLen = 1;

	private TrailRenderer tr;

	private int Status;
	private float TrTime;

	private Vector3 nowPos;
	private Vector3 addVec;

	private float moveTime;

	public void SlashStart( Vector3 pos, Vector3 vec ) {
	
		tr = GetComponent<TrailRenderer>();
		pos.z = 9;
		nowPos = pos + vec * -1f * (_MoveLen / 2f);
		addVec = vec.normalized * ( _MoveLen / _MoveTime );
		TrTime = tr.time;
		// Zeroing the trail time keeps the jump to the start point from drawing a streak. Update
		// restores it on the next frame.
		tr.time = 0f;
		transform.position = nowPos;
		moveTime = 0f;
		Status = 1;
	}

	public void SlashStart2( Vector3 from , Vector3 to ) {
		tr = GetComponent<TrailRenderer>();
		from.z = 9;
		to.z   = 9;
		nowPos = from;
		addVec = (to - from).normalized * ( (Vector3.Distance( to , from ))/ _MoveTime );
		TrTime = tr.time;
		tr.time = 0f;
		transform.position = nowPos;
		moveTime = 0f;
		Status = 1;
	}

	// Update is called once per frame
	void Update () {
		if( Status == 0 )  { return; }
		if( Status == 1 )  { Status = 2; tr.time = TrTime; }

		moveTime += Time.deltaTime;

		if( Status == 9 ) {
			if( moveTime >= (_MoveTime + TrTime) ) { Destroy( gameObject ); }
			return;
		}

		nowPos += addVec * Time.deltaTime;
		transform.position = nowPos;
		if( moveTime > _MoveTime ) { Status = 9; }
	}
}
