using UnityEngine;

public class ScalePanelScript : MonoBehaviour {

	public ScalePanelScript () {
		
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Recomputed every frame so the scale follows resolution and orientation changes.
		setScale();
	}

	private void setScale() {
		// Scales against a 1136x640 layout, so 1136x640 gives 1 and 2048x1536 gives about 0.75.
		float sizeRatio = Screen.width / (1136f * Screen.height / 640f);
		gameObject.transform.localScale = new Vector3(sizeRatio, sizeRatio, 1f);
	}
}
