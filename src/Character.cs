/*
 * Wraps the attached Animator so callers can switch the character between named states. Start
 * fetches it and begins in "stop", so these methods fail if called before Start.
 */
using UnityEngine;

public class Character : MonoBehaviour {

	private Animator anim;
	int cnt;
	
	void Start () {
		MyDebug.Log("CharaStart");
		anim = GetComponent<Animator> ();
		anim.Play ("stop");
	}
	
	
	void Update () {
	}
	
	public void animationWalk(){
		anim.Play ("walk");
	}
	public void animationWin(){
		anim.Play ("win");
	}
	public void animationLose(){
		anim.Play ("lose");
	}
	public void animationStop(){
		anim.Play ("stop");
	}
	public void animationPause(){
		
	}
}
