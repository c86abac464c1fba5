// Stand-in for the Google Play billing plug-in. Billing is not rebuilt: every purchase answers unpaid (its
// purchase-failed event). Only a test's own call to answerPaid makes it answer paid for the product last asked for.
using System;
using UnityEngine;

public static class GoogleIAB
{
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	static string pendingSku;

	public static void purchaseProduct(string sku)
	{
		pendingSku = sku;
		Debug.Log("[billing] purchase " + sku + ": unpaid");
		if (purchaseFailedEvent != null) purchaseFailedEvent("unpaid");
	}

	/// <summary>For tests only: the store answers paid for the last product asked for.</summary>
	public static void answerPaid()
	{
		string sku = pendingSku;
		pendingSku = null;
		if (sku != null && purchaseSucceededEvent != null) purchaseSucceededEvent(sku);
	}
}
