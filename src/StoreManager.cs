using System.Collections.Generic;
using Soomla.Store;

public class StoreManager : Singleton<StoreManager>
{
	/// <summary>
	/// These ids must match the items defined in GameStoreAssets. The market id must match the
	/// product listed in Google Play.
	/// </summary>
	public const string MuffinCurrencyItemId = "currency_muffin";
	public const string NoAdsLifetimeProductId = "no_ads";
	public const string NoAdsLifetimeMarketId = "com.fennomex.jumper.removeads";


	private IStoreAssets _storeAssets;

	/// <summary>
	/// Created on first access and reused afterwards.
	/// </summary>
	public IStoreAssets StoreAssets
	{
		get
		{
			if (_storeAssets != null)
				return _storeAssets;

			_storeAssets = new GameStoreAssets ();
			return _storeAssets;
		}
	}

	private sealed class GameStoreAssets : IStoreAssets
	{
		/// <summary>
		/// see parent.
		/// </summary>
		public int GetVersion()
		{
			// SOOMLA uses this number to notice changed store assets, so raise it whenever the
			// items below change.
			return 2;
		}
		
		/// <summary>
		/// see parent.
		/// </summary>
		public VirtualCurrency[] GetCurrencies()
		{
			return new[]{MuffinCurrency};
		}

		/// <summary>
		/// see parent.
		/// </summary>
		public VirtualGood[] GetGoods()
		{
			// The category returned by GetCategories lists goods by item id, so it must keep
			// NoAdsLifetimeProductId.
			return new VirtualGood[] {NoAdsLtvg};
		}

		/// <summary>
		/// see parent.
		/// </summary>
		public VirtualCurrencyPack[] GetCurrencyPacks()
		{
			// There are no currency packs, so an empty array is returned rather than null.
			return new VirtualCurrencyPack[0];
		}

		/// <summary>
		/// see parent.
		/// </summary>
		public VirtualCategory[] GetCategories()
		{
			return new[]{GeneralCategory};
		}
		
		/** Static Final Members **/

		/** Virtual Currencies **/

		private static readonly VirtualCurrency MuffinCurrency = new VirtualCurrency
			(
				"Muffins",  								// name
				string.Empty,                      			// description
			    MuffinCurrencyItemId								// item id
				);

		/** Lifetime VGs **/

		private static readonly VirtualGood NoAdsLtvg = new LifetimeVG(
			"No Ads",                								// name
			"No More Ads!",   		  							// description
			NoAdsLifetimeProductId,										// item id
			new PurchaseWithMarket(NoAdsLifetimeMarketId, 0.99)				// the way this virtual good is purchased
			);

		/** Virtual Categories **/

		private static readonly VirtualCategory GeneralCategory = new VirtualCategory
			(
				"General", new List<string>(new[]{NoAdsLifetimeProductId})							// the list of virtual good itemIds associated with this category
				);

	}
}
