using UnityEngine;

/// <summary>
/// Unity calls OnBecameVisible when any camera begins rendering this object.
/// </summary>
public class OnBecameVisibleListener : MonoBehaviour {
	
	void OnBecameVisible() {
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
