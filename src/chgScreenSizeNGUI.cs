/*
 * Scales x and y by the screen aspect divided by the 1137x640 design aspect, so wider screens
 * enlarge it.
 */
using UnityEngine;

public class chgScreenSizeNGUI : MonoBehaviour {

	public int designSizeX = 1137;
	public int designSizeY = 640;

	void Awake () {

        float designAspect = (float)this.designSizeX / this.designSizeY;
		float screenAspect = (float)Screen.width / Screen.height;
		transform.localScale = new Vector3( screenAspect / designAspect , screenAspect / designAspect , 1f );

	}
}
