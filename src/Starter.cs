/*
 * Forwards an outside starter() call to the MapScript on the scene object named Map, through its
 * myBecameVisible method.
 */
using UnityEngine;

public class Starter : MonoBehaviour
{
	void Start ()
    {
	}
	
	void Update ()
    {	
	}
    
    // Perfect Viewで呼ばれるメソッド
    public void starter ()
    {
        MyDebug.Log("Starter::starter");
        GameObject.Find("Map").GetComponent<MapScript>().myBecameVisible();
    }
}
