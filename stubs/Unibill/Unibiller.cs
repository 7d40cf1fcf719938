// Stand-in for Unibill (in-app billing): the store initialises, every purchase fails and nothing is owned.
using System;
using System.Collections.Generic;

namespace Unibill
{
    public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

    public enum PurchaseType { Consumable, NonConsumable, Subscription }

    public class PurchasableItem
    {
        public string Id;
        public string LocalId;
        public string name;
        public PurchaseType PurchaseType;
        /// <summary>Empty: the store sends no prices here.</summary>
        public string localizedPriceString = string.Empty;
        public decimal priceInLocalCurrency;
        public string isoCurrencySymbol = string.Empty;
        public string receipt;

        public PurchasableItem(string id)
        {
            Id = id;
            LocalId = id;
            name = id;
        }
    }

    public class PurchaseFailedEvent
    {
        public readonly PurchasableItem PurchasedItem;
        public readonly string Message;

        public PurchaseFailedEvent(PurchasableItem item, string message)
        {
            PurchasedItem = item;
            Message = message;
        }
    }

    public static class Unibiller
    {
        static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();

        public static event Action<UnibillState> onBillerReady;
        public static event Action<PurchasableItem> onPurchaseComplete;
        public static event Action<PurchaseFailedEvent> onPurchaseFailed;
        public static event Action<bool> onTransactionsRestored;

        public static readonly string[] Errors = new string[0];

        /// <summary>Takes the given items (none when null) and reports ready at once.</summary>
        public static void Initialise(List<PurchasableItem> runtimeItems)
        {
            if (runtimeItems != null)
            {
                foreach (var item in runtimeItems) items[item.Id] = item;
            }

            if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
        }

        /// <summary>With no inventory file here, an id not given answers a blank, unpriced item.</summary>
        public static PurchasableItem GetPurchasableItemById(string id)
        {
            PurchasableItem item;
            if (!items.TryGetValue(id, out item))
            {
                item = new PurchasableItem(id);
                items[id] = item;
            }
            return item;
        }

        /// <summary>No payment can be made here: every purchase ends in onPurchaseFailed.</summary>
        public static void initiatePurchase(string id, string developerPayload)
        {
            if (onPurchaseFailed != null) onPurchaseFailed(new PurchaseFailedEvent(GetPurchasableItemById(id), "Billing is not available"));
        }

        public static void restoreTransactions()
        {
            if (onTransactionsRestored != null) onTransactionsRestored(false);
        }

        /// <summary>FOR TESTS ONLY: completes a purchase of the item as the store would after payment.</summary>
        public static void TestMarkBought(string id)
        {
            var item = GetPurchasableItemById(id);
            item.receipt = "test-receipt";
            if (onPurchaseComplete != null) onPurchaseComplete(item);
        }
    }
}
