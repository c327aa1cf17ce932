// Stand-in for the Soomla plug-ins (Highway, Store, LevelUp, Profile): billing answers unpaid unless a test sets SoomlaStore.Paid; records are kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Highway
{
    public static class SoomlaHighway
    {
        /// <summary>
        /// This stub only logs, while the plug-in starts its connection to the service.
        /// </summary>
        public static void Initialize()
        {
            Debug.Log("highway: initialized");
        }
    }
}

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();

        VirtualCurrency[] GetCurrencies();

        VirtualGood[] GetGoods();

        VirtualCurrencyPack[] GetCurrencyPacks();

        VirtualCategory[] GetCategories();
    }

    public abstract class VirtualItem
    {
        public readonly string Name;
        public readonly string Description;
        public readonly string ItemId;

        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId)
        {
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public readonly PurchaseWithMarket PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseWithMarket purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseWithMarket purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseWithMarket purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public abstract class VirtualCurrencyPack : PurchasableVirtualItem
    {
        protected VirtualCurrencyPack(string name, string description, string itemId, PurchaseWithMarket purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class PurchaseWithMarket
    {
        public readonly string ProductId;
        public readonly double Price;

        public PurchaseWithMarket(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }
    }

    public class VirtualCategory
    {
        public readonly string Name;
        public readonly List<string> GoodItemIds;

        public VirtualCategory(string name, List<string> goodItemIds)
        {
            Name = name;
            GoodItemIds = goodItemIds;
        }
    }

    public static class StoreEvents
    {
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event Action OnSoomlaStoreInitialized;

        internal static void MarketPurchase(PurchasableVirtualItem item, string payload)
        {
            if (OnMarketPurchase != null)
            {
                OnMarketPurchase(item, payload, new Dictionary<string, string>());
            }
        }

        internal static void SoomlaStoreInitialized()
        {
            if (OnSoomlaStoreInitialized != null)
            {
                OnSoomlaStoreInitialized();
            }
        }
    }

    public static class SoomlaStore
    {
        /// <summary>
        /// Billing is not here, so nothing is paid; only a test may set this.
        /// </summary>
        public static bool Paid;

        private static IStoreAssets _assets;

        public static void Initialize(IStoreAssets storeAssets)
        {
            _assets = storeAssets;
            Debug.Log("store: initialized with assets version " + storeAssets.GetVersion());
            StoreEvents.SoomlaStoreInitialized();
        }

        public static void RestoreTransactions()
        {
            var restored = Paid ? _assets.GetGoods().OfType<LifetimeVG>().ToArray() : new LifetimeVG[0];
            Debug.Log("store: restored " + restored.Length + " purchases");
            foreach (var good in restored)
            {
                StoreEvents.MarketPurchase(good, string.Empty);
            }
        }

        /// <summary>
        /// No billing dialog is shown. With Paid false the call ends silently, with no purchase
        /// event.
        /// </summary>
        public static void BuyMarketItem(string productId, string payload)
        {
            var good = _assets.GetGoods().First(g => g.PurchaseType.ProductId == productId);
            Debug.Log("store: buying " + good.ItemId + " (" + productId + "): " + (Paid ? "paid" : "unpaid"));
            if (Paid)
            {
                StoreEvents.MarketPurchase(good, payload);
            }
        }
    }
}

namespace Soomla.Levelup
{
    public class World
    {
        public readonly string ID;
        public readonly List<World> InnerWorlds = new List<World>();
        public readonly List<Score> Scores = new List<Score>();

        public World(string id)
        {
            ID = id;
        }

        public void AddInnerWorld(World world)
        {
            InnerWorlds.Add(world);
        }

        public void AddScore(Score score)
        {
            Scores.Add(score);
        }
    }

    public class Level : World
    {
        public Level(string id) : base(id)
        {
        }

        public bool Start()
        {
            Debug.Log("levelup: level " + ID + " started");
            return true;
        }

        /// <summary>
        /// A completed level keeps each score's temporary value as its record when it is better.
        /// </summary>
        public void End(bool completed)
        {
            foreach (var score in Scores)
            {
                score.Keep(completed);
            }
            Debug.Log("levelup: level " + ID + " ended");
        }
    }

    public class Score
    {
        public readonly string ID;
        private float _tempScore;

        public Score(string id)
        {
            ID = id;
        }

        public float Record
        {
            get { return PlayerPrefs.GetFloat("levelup.score." + ID + ".record"); }
        }

        public void SetTempScore(float score)
        {
            _tempScore = score;
        }

        internal void Keep(bool save)
        {
            if (save && _tempScore > Record)
            {
                PlayerPrefs.SetFloat("levelup.score." + ID + ".record", _tempScore);
                PlayerPrefs.Save();
            }
            _tempScore = 0;
        }
    }

    public static class SoomlaLevelUp
    {
        public static void Initialize(World initialWorld)
        {
            Debug.Log("levelup: initialized with world " + initialWorld.ID);
        }
    }
}

namespace Soomla.Profile
{
    public static class SoomlaProfile
    {
        public static void Initialize()
        {
            Debug.Log("profile: initialized");
        }

        /// <summary>
        /// This stub only logs, while the plug-in opens the app's store page.
        /// </summary>
        public static void OpenAppRatingPage()
        {
            Debug.Log("profile: app rating page opened");
        }
    }
}
