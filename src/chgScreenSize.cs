/*
 * Scales x and z to the main orthographic camera's view width and height, each divided by 10.
 */
using UnityEngine;

public class chgScreenSize : MonoBehaviour {

	void Awake () {
		GameObject mainCamera =  GameObject.FindWithTag( "MainCamera");

		float aspect = (float)Screen.width / Screen.height;
		float height = mainCamera.camera.orthographicSize * 2f;

		transform.localScale = new Vector3( aspect * height / 10f  , 1f , height / 10f );

	}
}
