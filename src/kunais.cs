/*
 * Once setMove supplies the bounds and a message suffix, moves the object along its local up axis
 * at 10 units per second. It reports hits to ctrl by SendMessage and destroys itself on a hit or
 * after leaving the play area.
 */
using UnityEngine;

public class kunais : MonoBehaviour {

	public controller ctrl;
	
	void OnTriggerEnter(Collider c){
		obj = c.gameObject;
		if(obj.name == "obj1"
		   || obj.name == "obj2"
		   || obj.name == "obj3"
		   || obj.name == "obj4"){
			// The method name is built from CallName, so a suffix of "A" calls CallKunaiHitA;
			// without a matching method on ctrl, Unity logs an error.
			ctrl.SendMessage("CallKunaiHit" + CallName, obj);
			Destroy(gameObject);	
		}else if (obj.tag == "Bomb"){
			ctrl.SendMessage("CallKunaiBomb" + CallName, obj);
			Destroy(gameObject);	
		}
	}
	private GameObject obj;
	
	private bool isMove;
	private gameInfoDatas gameData;
	private string CallName;
	public void setMove(gameInfoDatas _gameData, string _CallName){
		gameData = _gameData;	
		CallName = _CallName;
		isMove = true;
	}
	
	void Update(){
		if(!isMove){
			return;
		}
		this.transform.Translate(Vector3.up * 10 * Time.deltaTime);
		
		// Allows a margin of 5 units beyond gameData's bounds; with an Xmax of 10, the object is
		// destroyed once x passes 15.
		if(this.transform.position.x < (gameData.Xmin - 5.0) || 
		   this.transform.position.x > (gameData.Xmax + 5.0) ||
		   this.transform.position.y < (gameData.Ymin - 5.0) ||
		   this.transform.position.y > (gameData.Ymax + 5.0)){
				
			Destroy(gameObject);
			
		}
		// Wakes the rigidbody if it has gone to sleep, so it stays active in physics while being
		// moved through its transform.
		if(rigidbody.IsSleeping()){
			rigidbody.WakeUp();	
		}
	}
}
