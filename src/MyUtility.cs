/*
 * Holds small platform helpers: a tablet test from screen size and dpi, copying a serial to the
 * clipboard, and showing or hiding ads through AdNetwork under fixed names.
 */
using UnityEngine;

public class MyUtility {

	/// <summary>
	/// A screen of 7 inches or more across counts as a tablet.
	/// </summary>
	public static bool IsTablet() {
		float inchX = Screen.width / Screen.dpi;
		float inchY = Screen.height / Screen.dpi;
		return Mathf.Sqrt(inchX * inchX + inchY * inchY) >= 7.0f;
	}

	public static void CopyMySerial(uint serial) {
		// D10 pads to ten digits with leading zeros, so serial 42 is copied as 0000000042.
		GUIUtility.systemCopyBuffer = string.Format("{0:D10}", serial);
	}

	public static void ShowBanner() {
		AdNetwork.Show("banner");
	}

	public static void HideBanner() {
		AdNetwork.Hide("banner");
	}

	public static void ShowIconAd() {
		AdNetwork.Show("icon");
	}

	public static void HideIconAd() {
		AdNetwork.Hide("icon");
	}

	public static void ShowSplash() {
		AdNetwork.Show("splash");
	}

	public static void ShowSplash2() {
		AdNetwork.Show("splash2");
	}
}
