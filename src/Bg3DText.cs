/*
 * Swaps the renderer's shader and tints it half-transparent black on wake.
 */
using UnityEngine;

public class Bg3DText : MonoBehaviour {

	public Shader sd;

	void Awake() {
		renderer.material.shader = sd;
		renderer.material.color = new Color( 0f,0f,0f,0.5f);
	}

}
