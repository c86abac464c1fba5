using UnityEngine;

/// <summary>
/// Android counterpart of StoreKitEventListener: credits the bones that a completed purchase names, such as
/// "....400bones", and sets buyBorn so the map plays the bone sound.
/// </summary>
public class GoogleIABEventListener : MonoBehaviour {

	void OnEnable () {
		GoogleIAB.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIAB.purchaseFailedEvent += purchaseFailedEvent;
	}

	void OnDisable () {
		GoogleIAB.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIAB.purchaseFailedEvent -= purchaseFailedEvent;
	}

	private void purchaseSucceededEvent (string sku) {
		string name = sku.Substring(sku.LastIndexOf('.') + 1);
		int bones;
		if (name.EndsWith("bones") && int.TryParse(name.Substring(0, name.Length - 5), out bones)) {
			MyPrefs.data.money += bones;
			MyPrefs.data.buyBorn = true;
			MyPrefs.data.Save();
		}
		MyDebug.Log("purchaseSucceededEvent: " + sku);
	}

	private void purchaseFailedEvent (string error) {
		MyDebug.Log("purchaseFailedEvent: " + error);
	}
}
