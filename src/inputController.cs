/*
 * While enabled, makes the given object, or this one if none is set, NGUI's fall-through target
 * for input events that no widget takes; disabling clears it.
 */
using UnityEngine;

public class inputController : MonoBehaviour {

	public GameObject fallThroughGameObject;

	void OnEnable()
	{
		if (fallThroughGameObject != null)
		{
			UICamera.fallThrough = fallThroughGameObject;
		}
			else
		{
			UICamera.fallThrough = this.gameObject;
		}
	}

	void OnDisable()
	{
		UICamera.fallThrough = null;
	}
}
