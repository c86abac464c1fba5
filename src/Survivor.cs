/*
 * Loads two text resources in Start and keeps their contents as strings.
 */
using UnityEngine;

public class Survivor : MonoBehaviour {

	public string prefsInfo;
	public string productsInfo;

	public Survivor () {
		
	}
	
    void Awake () {
	}

	void Start () {
		string fileName = "PrefsInfo";
		TextAsset ta;
		// Both fields stay unset until Start has run, so reading them earlier gives null.
		ta = Instantiate(Resources.Load("Text/" + fileName)) as TextAsset;
		prefsInfo = ta.text;
		
		fileName = "ProductsInfo";
		ta = Instantiate(Resources.Load("Text/" + fileName)) as TextAsset;
		productsInfo = ta.text;
	}

	// Update is called once per frame
	void Update () {
	
	}

}
