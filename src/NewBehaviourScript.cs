using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Loads the scene by name, so "Main" must be in the build's scene list.
	/// </summary>
	public void backToMain(){
		Application.LoadLevel ("Main");
	}
}
