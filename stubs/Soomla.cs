// Stand-in for Soomla Store (in-app billing): balances kept in memory; the market answers unpaid
// (BuyItem: started, then cancelled) unless a test sets SoomlaStore.MarketPays.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Soomla.Store
{
    public class VirtualItem
    {
        public string Name, Description, ItemId;

        public VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public abstract class PurchaseType { }

    public class MarketItem
    {
        public string ProductId;
        public double Price;

        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }

        /// <summary>
        /// Always shows ¥ plus the stub price; the real value is the store's localized price text.
        /// </summary>
        public string MarketPriceAndCurrency => "¥" + Price.ToString("#,0.##", CultureInfo.InvariantCulture);
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;

        public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }
    }

    public class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;

        public PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId) { PurchaseType = purchaseType; }

        public string ID => ItemId;
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;
        public bool IsLast { get; set; }
        public bool AdHide { get; set; }

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount,
            string currencyItemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }
    }

    public interface IStoreAssets
    {
        VirtualCurrencyPack[] GetCurrencyPacks();
    }

    public static class SoomlaStore
    {
        // Stand-in only: when true the market answers paid.
        public static bool MarketPays;
        internal static IStoreAssets Assets;

        /// <summary>
        /// Only keeps the assets; the real call also sets up the platform billing service.
        /// </summary>
        public static void Initialize(IStoreAssets assets) { Assets = assets; }
    }

    public static class StoreEvents
    {
        public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate { };
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
        public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
        public static Action<int> OnUnexpectedStoreError = delegate { };
    }

    public static class StoreInventory
    {
        /// <summary>
        /// Balances live only in memory and reset each run, unlike Soomla, which saves them on the
        /// device.
        /// </summary>
        static readonly Dictionary<string, int> balances = new Dictionary<string, int>();
        static readonly Dictionary<string, VirtualCurrency> currencies = new Dictionary<string, VirtualCurrency>();

        public static int GetItemBalance(string itemId) => balances.TryGetValue(itemId, out int b) ? b : 0;

        public static void GiveItem(string itemId, int amount) => Change(itemId, amount);

        public static void TakeItem(string itemId, int amount) => Change(itemId, -amount);

        static void Change(string itemId, int amount)
        {
            int balance = balances[itemId] = GetItemBalance(itemId) + amount;
            if (!currencies.TryGetValue(itemId, out VirtualCurrency currency))
                currencies[itemId] = currency = new VirtualCurrency(itemId, "", itemId);
            StoreEvents.OnCurrencyBalanceChanged(currency, balance, amount);
        }

        public static void BuyItem(string itemId)
        {
            VirtualCurrencyPack pack = Array.Find(SoomlaStore.Assets?.GetCurrencyPacks() ?? new VirtualCurrencyPack[0], p => p.ItemId == itemId);
            if (pack == null)
            {
                Debug.Log("Store: no pack with item id " + itemId);
                StoreEvents.OnUnexpectedStoreError(0);
                return;
            }
            StoreEvents.OnMarketPurchaseStarted(pack);
            // Cancels unless MarketPays is set and shows no store UI. The real call opens the
            // platform purchase flow and gives the currency only after payment.
            if (!SoomlaStore.MarketPays)
            {
                StoreEvents.OnMarketPurchaseCancelled(pack);
                return;
            }
            StoreEvents.OnMarketPurchase(pack, "", new Dictionary<string, string>());
            GiveItem(pack.CurrencyItemId, pack.CurrencyAmount);
        }
    }
}
