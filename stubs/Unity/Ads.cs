// Stand-ins for the ad SDKs (Nend, i-mobile, AdLantis and the banner/icon/splash network). Ads are not rebuilt:
// each call logs one line, and the banner/icon/splash network records what is showing.
using System.Collections.Generic;
using UnityEngine;

public static class AdNetwork
{
	public static readonly HashSet<string> showing = new HashSet<string>();
	public static void Show(string place) { showing.Add(place); Debug.Log("[ad] show " + place); }
	public static void Hide(string place) { showing.Remove(place); Debug.Log("[ad] hide " + place); }
}

public class NendAdIcon : MonoBehaviour
{
	public void Show() { Debug.Log("[ad] show nend icon"); }
	public void Hide() { Debug.Log("[ad] hide nend icon"); }
}

public class iMobileIconParams_Android { }
public class iMobileIconParams_iOS { }

namespace AdLantis.AdSdk
{
	public class AdlantisInterstitialNative
	{
		public static readonly AdlantisInterstitialNative Instance = new AdlantisInterstitialNative();
		public void Show() { AdNetwork.Show("interstitial"); }
	}
}
