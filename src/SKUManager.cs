/*
 * Loads store catalogs from the "sc-stores" config, reading the "gp_stores" section into a static
 * map of store name to SKU list. It also turns purchased product identifiers into rewards.
 * GetSKUSForStore returns copies of a loaded store, or builds the "collection" store from charms
 * on each call. Chip identifiers are granted by parsing an amount from their last segment, and
 * charm identifiers by taking the name after the last dot. A purchase that fails with a server
 * error still grants its charm.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Utils;
using MiniJSON;
using System.Text.RegularExpressions;
using Unibill;

public class SKUManager : MonoBehaviour
{
	/// <summary>
	/// Shared by all instances and filled only when config arrives. Before that, every named store
	/// lookup returns null.
	/// </summary>
	private static Dictionary<string, List<SKU>> stores = new Dictionary<string, List<SKU>>();
	private const string SKUsKey = "sc-stores";
	private const string PlatformKey = "gp_stores";
	private const string SKUPrefix = "com.wildtangent.wildtangentcasino";
	public const string chipsToken = "chips";
	public const string charmsToken = "charms";

	public const string specialOfferToken = "specialOffer";
	
	public static List<SKU> GetSKUSForStore(string store)
	{
		if(store == "collection")
		{
			return GetCollection();
		}
		if (!stores.ContainsKey (store)) {
			return null;
		}
		// Copying the list lets callers reorder or filter without changing the catalog. The SKU
		// objects themselves are shared.
		return new List<SKU>(stores[store]);
	}

	private static List<SKU> GetCollection()
	{
		List<SKU> skus = new List<SKU>();
		foreach(var kvp in CharmManager.CharmList)
		{
			Charm charm = kvp.Value;
			// Includes charms the player owns or that some level unlocks, meaning any unlock level
			// of 0 or above.
			if(charm.Owned || LevelRewardManager.GetUnlockLevelForCharm(charm.Name) >= 0)
			{
				//store charm in item to pass its pricing
				SKU sku = GetSKUFromCharm(charm, null);
				skus.Add(sku);
			}
		}
		return skus;
	}

	public static SKU GetSKUFromCharm(Charm charm, string sale)
	{
		return new SKU(charm.Name, charm.DisplayName, charm.EffectDescription, charmsToken, sale, charm.Image);
	}
	
	// Use this for initialization
	void Start () 
	{
		SecureConfigHelper.getConfig(SKUsKey, DeserializeSKUS);
		Unibiller.onPurchaseFailed += onPurchaseFailed;
	}

	private static void DeserializeSKUS(string json)
	{
		if(json == null)
		{
			Debug.LogError("ConfigError: SKU config not found");
			return;
		}

		var tempSKUs = (Dictionary<string, object>)Json.Deserialize(json);
		if(tempSKUs.ContainsKey(PlatformKey))
		{
			var tempSKUStores = (Dictionary<string, object>)tempSKUs[PlatformKey];
			foreach(KeyValuePair<string, object> store in tempSKUStores)
			{
				Debug.LogFormat("SKUManager: found store {0}",  store.Key);
				// A store key seen again replaces the earlier list rather than appending to it.
				stores[store.Key] = new List<SKU>();
				var storeArray = (List<object>)store.Value;
				foreach (var item in storeArray) 
				{
					var skuDict = item as Dictionary<string, object>;
					var sku = new SKU(skuDict.GetValue("id") as string,
					                  skuDict.GetValue("title") as string,
					                  skuDict.GetValue("description") as string,
					                  skuDict.GetValue("type") as string,
					                  skuDict.GetValue("sale") as string,
					                  skuDict.GetValue("image") as string);
					var chipMul = skuDict.ContainsKey("chipmultiplier") ? Convert.ToDouble(skuDict["chipmultiplier"]) : (double?)null;
					if (chipMul.HasValue)
					{
						sku.ChipMultiplier = (float)chipMul.Value;
					}else
					{
						sku.ChipMultiplier = 1;
					}
					var skuStickers = skuDict.GetValue("stickers") as List<object>;
					if(skuStickers != null)
					{
						foreach(var stickerData in skuStickers)
						{
							var newStickerData = stickerData as Dictionary<string, object>;
							if(newStickerData != null)
							{
								// A sticker without a "type" key throws here. It is logged and
								// skipped, and the remaining stickers are still read.
								try
								{
									var stickerInfo = new SKU.Sticker();
									stickerInfo.type = newStickerData["type"] as string;
							
									if(stickerInfo.type != null)
									{
										if(newStickerData.ContainsKey("textLine1"))
										{
											stickerInfo.line1 = newStickerData["textLine1"] as string;
										}
										if(newStickerData.ContainsKey("textLine2"))
										{
											stickerInfo.line2 = newStickerData["textLine2"] as string;
										}
										sku.Stickers.Add(stickerInfo);
									}
								}
								catch(Exception e)
								{
									Debug.LogError(e.Message);
								}
							}
						}
					}
					// Legacy flat sticker fields are appended after any stickers from the list.
					AddBackwardsCompatibleStickerData(skuDict, sku);
					stores[store.Key].Add(sku);
				}
			}
		}else
		{		
			Debug.LogErrorFormat("ConfigError: SKU config for key {0} is missing", PlatformKey);
		}
	}

	private static void AddBackwardsCompatibleStickerData(Dictionary<string, object> skuDict, SKU sku)
	{
		string sticker_name = skuDict.GetValue("sticker") as string ;

		if(sticker_name != null)
		{
			var stickerInfo = new SKU.Sticker();
			stickerInfo.type = sticker_name;
			stickerInfo.line1 = skuDict.GetValue("stickertext1") as string;
			stickerInfo.line2 = skuDict.GetValue("stickertext2") as string;
			sku.Stickers.Add(stickerInfo);
		}
    }

	public static void onPurchaseFailed(PurchaseFailedEvent failEvent) 
	{
		if(failEvent.Reason == PurchaseFailureReason.ServerFail)
		{
			string SKUID = failEvent.PurchasedItem.Id;
			//Extremely hacky solution, but needed to catch the pseudo pilfer purchases. No time to do this side-effect free. It can do for now
			if(SKUID.LastIndexOf(charmsToken) > 0)
			{
				string charm = SKUID.Substring(SKUID.LastIndexOf(".") + 1);
				CharmManager.AddCharmToInventory(charm);
			}
		}
	}
	
	public static int ValueFromString(string amountString)
	{
		// Uses the first run of digits only, so "2.5M" gives 2 * 1000000. A string with no digits
		// throws a FormatException. "m" is checked anywhere in the string before "k".
		var match = Regex.Match(amountString, @"\d+");
		int value = Convert.ToInt32(match.Value);
		if(amountString.Contains("m") || amountString.Contains("M"))
		{
			value *= 1000000;
		}else if(amountString.Contains("k") || amountString.Contains("K"))
		{
			value *= 1000;
		}
		return value;
	}
	
	public static int GetCreditsForSKU(string sku)
	{
		int credits = 0;
		if(sku.Contains(chipsToken))
		{
			// Keeps the text from the last dot onward. For example, "...chips.50k" yields ".50k",
			// which gives 50000.
			string sValue = sku.Substring(sku.LastIndexOf("."));
			credits = ValueFromString(sValue);
		}
		
		return credits;
	}
	
	public static string GetItemForSKU(string sku)
	{
		string item = null;
		if(sku.Contains(charmsToken))
		{
			item = sku.Substring(sku.LastIndexOf(".")+1);
		}
		return item;
	}
	
	public static void GrantSKUReward(string id)
	{
		// Chip identifiers are checked before charm identifiers. An identifier matching neither
		// grants nothing and logs an error.
		if(id.LastIndexOf(chipsToken) >= 0)
		{
			int credits = GetCreditsForSKU(id);
			PersistentDataManager.ModifyChipCount(credits);
		}else if(id.LastIndexOf(charmsToken) >= 0)
		{
			var charm = GetItemForSKU(id);
			CharmManager.AddCharmToInventory(charm);
		}else
		{
			Debug.LogErrorFormat("SKUManager: Unknown purchase '{0}'", id);
		}
	}
	
	public static void onPurchaseComplete(Billing.Item item)
	{
		string id = item.id;
		
		GrantSKUReward(id);

		AnalyticsHelper.LogPurchase(item.id);
	}
}
