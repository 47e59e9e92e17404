/*
 * Bridges the Unibill store plugin to the game through its own Item type and events. Initialize
 * attaches private handlers to Unibiller's static events and starts the store. Each handler copies
 * the plugin's PurchasableItem fields into a new Item and raises the matching public event if
 * anyone is listening. InitiatePurchase, RestorePurchases and HasPurchased call straight into
 * Unibiller, and their outcomes come back later through those events.
 */
using System.Collections.Generic;
using Prime31;
using Unibill;
using UnityEngine; 

public class Billing
{
    public event OnInitializedDelegate OnInitialized;
    public event OnPurchaseCompleteDelegate OnPurchaseComplete;
    public event OnPurchaseFailedDelegate OnPurchaseFailed;
    public event OnPurchaseCancelledDelegate OnPurchaseCancelled;
    public event OnPurchasesRestoredDelegate OnPurchasesRestored;

    /// <summary>
    /// Snapshot of one store product's id, title and prices, copied at construction and read-only
    /// outside the class.
    /// </summary>
    public class Item
    {
        public Item(string itemId, string title, decimal price, string localizedPriceString)
        {
            id = itemId;
            localizedPrice = price;
            localizedTitle = title;
            this.localizedPriceString = localizedPriceString;
        }

        public string id { get; private set; }

        public decimal localizedPrice { get; private set; }

        public string localizedPriceString { get; private set; }

        public string localizedTitle { get; private set; }
    }

    public delegate void OnInitializedDelegate(bool success, List<Item> items);

    public delegate void OnPurchaseCompleteDelegate(Item item);

    public delegate void OnPurchaseFailedDelegate(Item item);

    public delegate void OnPurchaseCancelledDelegate(Item item);

    public delegate void OnPurchasesRestoredDelegate(bool success);

    /// <summary>
    /// On success this builds one Item per entry in Unibiller.AllPurchasableItems. On failure
    /// listeners get false and a null list, so they must check the flag before using the items.
    /// </summary>
    private void onUniInitialized(UnibillState result)
    {
        List<Item> items = null;

        if (result == UnibillState.SUCCESS)
        {
            items = new List<Item>();
            foreach (PurchasableItem iter in Unibiller.AllPurchasableItems)
            {
                items.Add(new Item(iter.Id, iter.localizedTitle, iter.localizedPrice, iter.localizedPriceString));
                Debug.LogFormat("adding item {0}", iter.Id); 
            }
        }

        if (OnInitialized != null)
        {
            OnInitialized.Invoke(result == UnibillState.SUCCESS, items);
        }
    }

    private void onUniPurchaseCancelled(PurchasableItem item)
    {
        if (OnPurchaseCancelled != null)
        {
            OnPurchaseCancelled.Invoke(new Item(item.Id, item.localizedTitle, item.localizedPrice, item.localizedPriceString));
        }
    }

    private void onUniPurchaseComplete(PurchasableItem item)
    {
        if (OnPurchaseComplete != null)
        {
            OnPurchaseComplete.Invoke(new Item(item.Id, item.localizedTitle, item.localizedPrice, item.localizedPriceString));
        }
    }

    /// <summary>
    /// When the plugin reports a failure with no event or no item, listeners still get an Item,
    /// with empty strings for id, title and price text and a price of 0.
    /// </summary>
    private void onUniPurchaseFailed(Unibill.PurchaseFailedEvent item)
    {
        if (OnPurchaseFailed != null)
        {
            if(item == null || item.PurchasedItem == null)
            {
                OnPurchaseFailed.Invoke(new Item(string.Empty, string.Empty, 0, string.Empty));
                return;
            }
            OnPurchaseFailed.Invoke(new Item(item.PurchasedItem.Id, item.PurchasedItem.localizedTitle, item.PurchasedItem.localizedPrice, item.PurchasedItem.localizedPriceString));
        }
    }

    private void onUniPurchasesRestored(bool success)
    {
        if (OnPurchasesRestored != null)
        {
            OnPurchasesRestored.Invoke(success);
        }
    }

    public void InitiatePurchase(string itemId)
    {
        Unibiller.initiatePurchase(itemId, string.Empty);
    }

    public void RestorePurchases()
    {
        Unibiller.restoreTransactions();
    }

    /// <summary>
    /// Any nonzero purchase count counts as purchased, e.g. a count of 1 or 3 both give true.
    /// </summary>
    public bool HasPurchased(string sku)
    {
        return 0 != Unibiller.GetPurchaseCount(sku);
    }

    public void Initialize()
    {
        // Handlers are attached before Initialise is called, so the ready event that follows it
        // has a listener.
        Unibiller.onBillerReady += new System.Action<UnibillState>(onUniInitialized);
        Unibiller.onPurchaseComplete += new System.Action<PurchasableItem>(onUniPurchaseComplete);
        Unibiller.onPurchaseFailed += new System.Action<Unibill.PurchaseFailedEvent>(onUniPurchaseFailed);
        // Deferred purchases reach listeners through OnPurchaseCancelled, as the same kind of
        // Item.
        Unibiller.onPurchaseDeferred += new System.Action<PurchasableItem>(onUniPurchaseCancelled);
        Unibiller.onTransactionsRestored += new System.Action<bool>(onUniPurchasesRestored);
        Unibiller.Initialise();
    }
}
