/*
 * Reapplies entitlements for a restored purchase id: the offer product grants 60 diamonds plus
 * no-ads, the plain no-ads product grants no-ads only, and both hide the banner; other ids do
 * nothing.
 */
using UnityEngine;
using Dordevel;

public static class RestorePurchasesScript 
{
	public static void RestorePurchase(string id)
	{
		if (id == "com.selrarel.spacecats.offernoads")
		{
			PlayerData.PlayerResourcesData.AddMoney (60, TypeMoney.Diamond, false);
			PlayerData.PlayerResourcesData.NoAds = true;
			DordevelLocator.getPlugin().HideBanner();
		}
		if (id == "com.selrarel.spacecats.noads")
		{
			PlayerData.PlayerResourcesData.NoAds = true;
			DordevelLocator.getPlugin().HideBanner();
		}
	}
}
