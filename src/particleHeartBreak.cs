/*
 * Plays a breaking-heart effect in timed phases once Init runs. The root rises, then the halves h1
 * and h2 spin in opposite directions and drift apart, and finally the root falls and is destroyed
 * below its starting height. Init is private, so it is reached through SendMessage.
 */
using UnityEngine;

public class particleHeartBreak: MonoBehaviour {

	public GameObject h1;
	public GameObject h2;

	private bool isMove;
	private float sizeYmin;
	private Vector3 pos1;
	private Vector3 pos2;
	
	private Vector3 vec1;
	private Vector3 vec2;
	private Vector3 vecP;
	
	private float roll1;
	private float roll2;
	
	private float tm;
	
	void Init(float _sizeYmin){
		
		sizeYmin = _sizeYmin;
		// The object starts 1 unit below sizeYmin and climbs to 0.8 above it, a rise of 1.8 units
		// within the first 0.02 seconds.
		pos1 = new Vector3(transform.position.x , sizeYmin - 1, transform.position.z);
		pos2 = new Vector3(transform.position.x , sizeYmin + 0.8f, transform.position.z);
		transform.position = pos1;
		
		
		vec1 = new Vector3(-0.05f , 0.0f, 0.0f);
		vec2 = new Vector3( 0.05f , 0.0f, 0.0f);
		vecP = new Vector3( 0.00f , 0.0f, 0.0f);
		
		roll1 = 0;
		roll2 = 0;
		
		tm = 0;
		
		isMove = true;
		
	}
	
	void Update () {
		if(!isMove){
			return;	
		}
		
		tm += Time.deltaTime;
		
				if(tm <= 0.02f){
					transform.position = Vector3.Lerp(pos1, pos2 , tm / 0.02f);
					// The rotation is applied before the angle grows, so each frame shows the
					// previous frame's angle.
					h1.transform.localRotation = Quaternion.Euler(0,0,roll1);
					h2.transform.localRotation = Quaternion.Euler(0,0,roll2);
					roll1 += 40.0f * Time.deltaTime;
					roll2 += -40.0f * Time.deltaTime;
				}else if(tm <= 0.2f){
					transform.position = pos2;
					h1.transform.localRotation = Quaternion.Euler(0,0,roll1);
					h2.transform.localRotation = Quaternion.Euler(0,0,roll2);
					roll1 += 90.0f * Time.deltaTime;
					roll2 += -90.0f * Time.deltaTime;
				}else if(tm <= 0.3f){
					h1.transform.localRotation = Quaternion.Euler(0,0,roll1);
					h2.transform.localRotation = Quaternion.Euler(0,0,roll2);
					roll1 += 180.0f * Time.deltaTime;
					roll2 += -180.0f * Time.deltaTime;

					// These offsets are added once per frame, without deltaTime; at 60 fps each
					// half moves 3 units per second sideways.
					h1.transform.position += vec1;
					h2.transform.position += vec2;
					transform.position += vecP;
					
				}else{
					h1.transform.position += vec1;
					h2.transform.position += vec2;
					transform.position += vecP;
					// vecP.y gains downward speed every frame, so the fall accelerates; the check
					// compares against pos1.y, the starting height.
					vecP.y -= 0.98f * Time.deltaTime;
					
					if(transform.position.y < pos1.y){
						Destroy(gameObject);
					}
					
				}
	}
}
