/*
 * Initializes the Soomla services once per run; the static flag stops any later instance from
 * repeating it. Highway starts first, then store handlers are attached, then the store starts with
 * StoreManager's assets, followed by LevelUp with LevelManager's world and Profile. Once the store
 * reports ready, past purchases are restored; completed purchases are logged.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla;
using Soomla.Highway;
using Soomla.Levelup;
using Soomla.Store;
using Soomla.Profile;

public class SoomlaInitializator : MonoBehaviour
{
	private static bool _alreadyInitialized;

	private void Start()
	{
		if (_alreadyInitialized)
			return;

		_alreadyInitialized = true;
		InitSoomla ();
	}

	void InitSoomla()
	{
		SoomlaHighway.Initialize ();
		Debug.Log("Soomla Highway init");

		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
		
		SoomlaStore.Initialize (Singleton<StoreManager>.Instance.StoreAssets);
		SoomlaLevelUp.Initialize (Singleton<LevelManager>.Instance.World);
		SoomlaProfile.Initialize();

		Debug.Log ("Soomla init");
	}

	void OnSoomlaStoreInitialized()
	{
		Debug.Log("SOOMLA begin restore");
		SoomlaStore.RestoreTransactions();
	}

	void OnMarketPurchase(PurchasableVirtualItem pvi, string payload,
		Dictionary<string, string> extra)
	{
		GoogleAnalyticsV4.instance.LogEvent("Purchase", pvi.ItemId, "Completed", 0);
	}

	void OnDestroy()
	{
		// The static flag stays set after this, so a later instance never subscribes again.
		StoreEvents.OnMarketPurchase -= OnMarketPurchase;
		StoreEvents.OnSoomlaStoreInitialized -= OnSoomlaStoreInitialized;
	}
}
