// Stand-in for Unibill's Unibiller. The catalogue is made from the game's own SKU data in config/
// (sc-stores.json "gp_stores" items and sc-charmconfig.json charms), with the game's product ids;
// no payment is ever taken: a purchase fails as the buyer's cancel unless a test called
// SetNextPurchaseSucceeds(true).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Unibill;
using UnityEngine;

public enum UnibillState
{
	SUCCESS,
	CRITICAL_ERROR
}

public static class Unibiller
{
	const string ProductFormat = "com.wildtangent.wildtangentcasino.{0}.{1}";
	const string SaleProductFormat = "com.wildtangent.wildtangentcasino.{0}.{1}.{2}";

	static List<PurchasableItem> s_items;
	static readonly Dictionary<string, int> s_purchaseCounts = new Dictionary<string, int>();
	static bool s_nextPurchaseSucceeds;

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseDeferred;
	public static event Action<bool> onTransactionsRestored;

	static Unibiller()
	{
		Engine.Resetting += () =>
		{
			s_items = null;
			s_purchaseCounts.Clear();
			s_nextPurchaseSucceeds = false;
			onBillerReady = null;
			onPurchaseComplete = null;
			onPurchaseFailed = null;
			onPurchaseDeferred = null;
			onTransactionsRestored = null;
		};
	}

	// Test-only: makes the next purchase complete (paid); by default every purchase ends unpaid.
	public static void SetNextPurchaseSucceeds(bool succeeds)
	{
		s_nextPurchaseSucceeds = succeeds;
	}

	public static PurchasableItem[] AllPurchasableItems
	{
		get { return Items.ToArray(); }
	}

	// null for an id the catalogue does not hold
	public static PurchasableItem GetPurchasableItemById(string id)
	{
		return Items.Find(i => i.Id == id);
	}

	public static void Initialise()
	{
		UnibillState state = Items.Count > 0 ? UnibillState.SUCCESS : UnibillState.CRITICAL_ERROR;
		UnibillRunner.Later(() =>
		{
			if (onBillerReady != null)
			{
				onBillerReady(state);
			}
		});
	}

	public static void initiatePurchase(string itemId, string developerPayload)
	{
		// an id the game hands in that the catalogue lacks is taken as given, without a price
		PurchasableItem item = GetPurchasableItemById(itemId);
		if (item == null)
		{
			item = new PurchasableItem(itemId, itemId, 0m, null);
			Items.Add(item);
		}
		bool paid = s_nextPurchaseSucceeds;
		s_nextPurchaseSucceeds = false;
		if (paid)
		{
			s_purchaseCounts[itemId] = GetPurchaseCount(itemId) + 1;
		}
		Debug.LogFormat("Unibill: purchase of {0} {1}", itemId, paid ? "completed (test)" : "cancelled: no payment is taken here");
		UnibillRunner.Later(() =>
		{
			if (paid)
			{
				if (onPurchaseComplete != null)
				{
					onPurchaseComplete(item);
				}
			}
			else if (onPurchaseFailed != null)
			{
				onPurchaseFailed(new PurchaseFailedEvent(item, PurchaseFailureReason.UserCancelled));
			}
		});
	}

	// nothing was ever paid for, so there is nothing to restore
	public static void restoreTransactions()
	{
		UnibillRunner.Later(() =>
		{
			if (onTransactionsRestored != null)
			{
				onTransactionsRestored(true);
			}
		});
	}

	public static int GetPurchaseCount(string itemId)
	{
		int count;
		s_purchaseCounts.TryGetValue(itemId, out count);
		return count;
	}

	static List<PurchasableItem> Items
	{
		get
		{
			if (s_items == null)
			{
				s_items = new List<PurchasableItem>();
				Dictionary<string, object> stores = ReadConfig("sc-stores.json", "gp_stores") as Dictionary<string, object>;
				if (stores != null)
				{
					foreach (object store in stores.Values)
					{
						AddEntries(store as List<object>, "id", null);
					}
				}
				AddEntries(ReadConfig("sc-charmconfig.json", "charmList") as List<object>, "charmName", "charms");
			}
			return s_items;
		}
	}

	static object ReadConfig(string file, string key)
	{
		string folder = WildTangent.ConfigFolder.Find();
		string path = folder == null ? null : Path.Combine(folder, file);
		if (path == null || !File.Exists(path))
		{
			Debug.LogWarning("Unibill: no config/" + file + " for the catalogue");
			return null;
		}
		Dictionary<string, object> root = MiniJSON.Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object>;
		object value;
		return root != null && root.TryGetValue(key, out value) ? value : null;
	}

	// each entry gives <type>.<id> priced by "price", and with a "sale" also <type>.<sale>.<id>
	// priced by "salePrice" (default: "price"); a price is a number or a text such as "$4.99"
	static void AddEntries(List<object> entries, string idKey, string type)
	{
		if (entries == null)
		{
			return;
		}
		foreach (object entry in entries)
		{
			Dictionary<string, object> sku = entry as Dictionary<string, object>;
			if (sku == null || !(Get(sku, idKey) is string))
			{
				continue;
			}
			string id = (string)Get(sku, idKey);
			string skuType = type ?? Get(sku, "type") as string;
			string title = (Get(sku, "title") ?? Get(sku, "displayName") ?? id) as string;
			object price = Get(sku, "price");
			Add(string.Format(ProductFormat, skuType, id), title, price);
			if (Get(sku, "sale") is string)
			{
				Add(string.Format(SaleProductFormat, skuType, Get(sku, "sale"), id), title, Get(sku, "salePrice") ?? price);
			}
		}
	}

	static object Get(Dictionary<string, object> dict, string key)
	{
		object value;
		return dict.TryGetValue(key, out value) ? value : null;
	}

	static void Add(string productId, string title, object price)
	{
		if (s_items.Exists(i => i.Id == productId))
		{
			return;
		}
		decimal amount = 0m;
		string text = price as string;
		if (price is long || price is double)
		{
			amount = Convert.ToDecimal(price, CultureInfo.InvariantCulture);
			text = amount.ToString("$0.00", CultureInfo.InvariantCulture);
		}
		else if (text != null)
		{
			decimal.TryParse(text.TrimStart('$', '£', '€', ' '), NumberStyles.Number, CultureInfo.InvariantCulture, out amount);
		}
		s_items.Add(new PurchasableItem(productId, title, amount, text));
	}
}
