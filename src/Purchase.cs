/*
 * Button handler that logs a purchase request to analytics and starts the market purchase of the
 * lifetime no-ads item.
 */
using UnityEngine;

public class Purchase : MonoBehaviour {

	public void Bue()
	{
		GoogleAnalyticsV4.instance.LogEvent("Purchase", StoreManager.NoAdsLifetimeProductId, "Request", 0);
		Soomla.Store.SoomlaStore.BuyMarketItem(StoreManager.NoAdsLifetimeMarketId, string.Empty);
	}
}
