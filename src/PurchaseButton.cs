/*
 * Drives one store item button from its SKU: title, description, image, prices, sale state and
 * stickers, and whether pressing it buys or activates. Refresh rebuilds the whole view and, when
 * prices or the SKU are not ready, schedules itself again one second later until they are.
 * Selecting goes through the Selected setter, which rejects unselectable buttons with a shake,
 * tells the store and plays the select animations. The button refreshes on enable and whenever a
 * charm is added, so an owned charm switches from Buy to Activate.
 */
using System;
using UnityEngine;

public class PurchaseButton : MonoBehaviour
{
	[SerializeField]
	private TextContainer titleContainer;

	[SerializeField]
	private TextContainer descriptionContainer;

	[SerializeField]
	private TextContainer altDescriptionContainer;

	[SerializeField]
	private TextContainer struckThroughDescription;

	[SerializeField]
	private TextContainer priceContainer;

	[SerializeField]
	private TextContainer nonSalePriceContainer;

	[SerializeField]
	private GameObject nonSaleGraphic;

	[SerializeField]
	private tk2dSprite image;

	[SerializeField]
	private GameObject burstUpsaleSticker;

	[SerializeField]
	private TextContainer burstStickerLine1;

	[SerializeField]
	private TextContainer burstStickerLine2;

	[SerializeField]
	private GameObject flagUpsaleSticker;

	[SerializeField]
	private TextContainer flagStickerLine1;

	[SerializeField]
	private TextContainer flagStickerLine2;

	[SerializeField]
	private GameObject bannerTopSticker;

	[SerializeField]
	private TMPro.TextMeshPro bannerTopLine1;

	[SerializeField]
	private GameObject bannerBottomSticker;

	[SerializeField]
	private TMPro.TextMeshPro bannerBottomLine1;

	[SerializeField]
	private GameObject stickerTopSticker;

	[SerializeField]
	private TMPro.TextMeshPro stickerTopLine1;

	[SerializeField]
	private TMPro.TextMeshPro stickerTopLine2;

	[SerializeField]
	private GameObject stickerBottomSticker;

	[SerializeField]
	private TMPro.TextMeshPro stickerBottomLine1;

	[SerializeField]
	private TMPro.TextMeshPro stickerBottomLine2;

	[SerializeField]
	private GameObject idleBG;

	[SerializeField]
	private GameObject idleSelectedBG;

	[SerializeField]
	private Transform Foreground;

	[SerializeField]
	private AudioClip InvalidSelect;

	[SerializeField]
	private float selectedScaleFactor = 1.11f;

	/// <summary>
	/// Set by Refresh: Activate for an owned charm, otherwise Buy; null until the first successful
	/// Refresh.
	/// </summary>
	private Action pressAction;

	/// <summary>
	/// Set when some data was still missing during Refresh; RefreshDelayed retries only while it
	/// stays true.
	/// </summary>
	private bool needsReferesh;

	private bool _selected;

	public SKU sku { get; set; }

	public IAPStore store { get; set; }

	public bool Selectable { get; set; }

	public bool Selected
	{
		get
		{
			return _selected;
		}
		set
		{
			// Setting the same value does nothing, so no repeated triggers or store calls.
			if (value == _selected)
			{
				return;
			}
			Animator component = GetComponent<Animator>();
			// An unselectable button shakes and plays the invalid sound, and _selected stays
			// unchanged.
			if (value && !Selectable)
			{
				component.SetTrigger("BeginShake");
				if (InvalidSelect != null)
				{
					SFXPlayer.Instance.PlayClip(InvalidSelect);
				}
				return;
			}
			_selected = value;
			// Only selection notifies the store; deselecting just updates this button's visuals.
			if (Selected && store != null)
			{
				store.SelectButton(this);
			}
			Refresh();
			if (component != null)
			{
				if (_selected)
				{
					component.SetTrigger("BecameSelected");
				}
				else
				{
					component.SetTrigger("BecameDeselected");
				}
			}
		}
	}

	private void Awake()
	{
		Selectable = true;
	}

	/// <summary>
	/// Refreshes only when a SKU has already been assigned; the subscription is undone in
	/// OnDisable.
	/// </summary>
	private void OnEnable()
	{
		if (sku != null)
		{
			Refresh();
		}
		CharmManager.OnCharmAdded += OnPurchase;
	}

	private void OnDisable()
	{
		CharmManager.OnCharmAdded -= OnPurchase;
	}

	private void OnPurchase(Charm charm)
	{
		Refresh();
	}

	public void Refresh()
	{
		needsReferesh = false;
		// Without a SKU nothing is drawn and a retry is scheduled in one second.
		if (sku == null)
		{
			needsReferesh = true;
			Debug.LogError("PurchaseButton: SKU not set");
			Invoke("RefreshDelayed", 1f);
			return;
		}
		if (titleContainer != null)
		{
			titleContainer.SetText(sku.Title);
		}
		RefreshDescription();
		if (sku.Image != null)
		{
			image.SetSprite(sku.Image);
		}
		if (Selected)
		{
			if (idleBG != null)
			{
				idleBG.SetActive(false);
			}
			if (idleSelectedBG != null)
			{
				idleSelectedBG.SetActive(true);
			}
			Animator componentInParent = image.gameObject.GetComponentInParent<Animator>();
			if (componentInParent != null)
			{
				componentInParent.SetBool("Active", true);
			}
		}
		else
		{
			if (idleBG != null)
			{
				idleBG.SetActive(true);
			}
			if (idleSelectedBG != null)
			{
				idleSelectedBG.SetActive(false);
			}
			Animator componentInParent2 = image.gameObject.GetComponentInParent<Animator>();
			if (componentInParent2 != null)
			{
				componentInParent2.SetBool("Active", false);
			}
		}
		// An owned charm shows no price; pressing it activates the charm instead of buying it
		// again.
		if (sku.Type == "charms" && CharmManager.IsCharmOwned(sku.Id))
		{
			pressAction = Activate;
		}
		else
		{
			pressAction = Buy;
			string sku2 = sku.Sku;
			PurchasableItem purchasableItemById = Unibiller.GetPurchasableItemById(sku2);
			if (purchasableItemById != null)
			{
				if (purchasableItemById.localizedPriceString != null)
				{
					priceContainer.SetText(purchasableItemById.localizedPriceString);
				}
				else
				{
					// A known item without a localized price yet shows "Loading" and forces a
					// retry.
					needsReferesh = true;
					priceContainer.SetText("Loading");
				}
			}
			else
			{
				needsReferesh = true;
				Debug.LogError("PurchaseButton: SKU: " + sku2 + " is invalid");
			}
			// A sale that is not a "double" sale hides the plain graphic and shows the non-sale
			// SKU's price beside the sale price.
			if (sku.Sale != null && !sku.Sale.Contains("double"))
			{
				nonSaleGraphic.SetActive(false);
				nonSalePriceContainer.transform.parent.gameObject.SetActive(true);
				PurchasableItem purchasableItemById2 = Unibiller.GetPurchasableItemById(sku.NonSaleSku);
				if (purchasableItemById2 != null && purchasableItemById2.localizedPriceString != null)
				{
					nonSalePriceContainer.SetText(purchasableItemById2.localizedPriceString);
				}
				else
				{
					nonSalePriceContainer.SetText("Loading");
					needsReferesh = true;
					Debug.LogError("PurchaseButton: Non-Sale SKU: " + sku.NonSaleSku + " is invalid");
				}
			}
			else
			{
				nonSaleGraphic.SetActive(true);
				nonSalePriceContainer.transform.parent.gameObject.SetActive(false);
			}
		}
		// All stickers are hidden first, so only those listed on the SKU show; unknown types stay
		// hidden, and a repeated type keeps the last entry's text.
		flagUpsaleSticker.SetActive(false);
		burstUpsaleSticker.SetActive(false);
		bannerTopSticker.SetActive(false);
		bannerBottomSticker.SetActive(false);
		stickerTopSticker.SetActive(false);
		stickerBottomSticker.SetActive(false);
		foreach (SKU.Sticker sticker in sku.Stickers)
		{
			SetStickerData(sticker);
		}
		// Every missing-data branch above leads here, so retries continue each second until prices
		// load.
		if (needsReferesh)
		{
			Invoke("RefreshDelayed", 1f);
		}
	}

	/// <summary>
	/// banner types fill only line1; the other types fill two lines. Null text or an unassigned
	/// field leaves the old text in place.
	/// </summary>
	private void SetStickerData(SKU.Sticker sticker)
	{
		switch (sticker.type)
		{
		case "burst":
			SetStickerText(burstStickerLine1, sticker.line1);
			SetStickerText(burstStickerLine2, sticker.line2);
			burstUpsaleSticker.SetActive(true);
			break;
		case "flag":
			SetStickerText(flagStickerLine1, sticker.line1);
			SetStickerText(flagStickerLine2, sticker.line2);
			flagUpsaleSticker.SetActive(true);
			break;
		case "sticker_top":
			SetStickerText(stickerTopLine1, sticker.line1);
			SetStickerText(stickerTopLine2, sticker.line2);
			stickerTopSticker.SetActive(true);
			break;
		case "sticker_bottom":
			SetStickerText(stickerBottomLine1, sticker.line1);
			SetStickerText(stickerBottomLine2, sticker.line2);
			stickerBottomSticker.SetActive(true);
			break;
		case "banner_top":
			SetStickerText(bannerTopLine1, sticker.line1);
			bannerTopSticker.SetActive(true);
			break;
		case "banner_bottom":
			SetStickerText(bannerBottomLine1, sticker.line1);
			bannerBottomSticker.SetActive(true);
			break;
		}
	}

	private void SetStickerText(TextContainer tContain, string text)
	{
		if (text != null && tContain != null)
		{
			tContain.SetText(text);
		}
	}

	private void SetStickerText(TMPro.TextMeshPro tContain, string text)
	{
		if (text != null && tContain != null)
		{
			tContain.text = text;
		}
	}

	private void RefreshDescription()
	{
		// With a multiplier, the base amount is shown struck through: e.g. 10000 credits at 2x
		// gives "5,000 Chips", and the SKU description goes in the alternate field.
		if (sku.ChipMultiplier > 1f)
		{
			SetStruckDescriptionsActive(true);
			PurchasableItem purchasableItem = Unibiller.GetPurchasableItemById(sku.Sku);
			if (descriptionContainer != null)
			{
				float num = SKUManager.GetCreditsForSKU(purchasableItem.Id) / sku.ChipMultiplier;
				struckThroughDescription.SetText(string.Format("{0:n0} Chips", num));
			}
			if (altDescriptionContainer != null)
			{
				altDescriptionContainer.SetText(sku.Description);
			}
		}
		else
		{
			if (descriptionContainer != null)
			{
				descriptionContainer.SetText(sku.Description);
			}
			SetStruckDescriptionsActive(false);
		}
	}

	private void SetStruckDescriptionsActive(bool active)
	{
		if (altDescriptionContainer != null)
		{
			altDescriptionContainer.gameObject.SetActive(active);
		}
		if (struckThroughDescription != null)
		{
			struckThroughDescription.gameObject.SetActive(active);
		}
		if (descriptionContainer != null)
		{
			descriptionContainer.gameObject.SetActive(!active);
		}
	}

	/// <summary>
	/// Run by Invoke; a full Refresh in the meantime clears the flag, so this call does nothing.
	/// </summary>
	private void RefreshDelayed()
	{
		if (needsReferesh)
		{
			Refresh();
		}
	}

	private void Select()
	{
		Selected = true;
	}

	private void PurchaseButtonPressed()
	{
		if (pressAction != null)
		{
			pressAction();
		}
	}

	/// <summary>
	/// Activates the owned charm with -1 as the second argument and closes the stores.
	/// </summary>
	private void Activate()
	{
		CharmManager.ActivateCharm(sku.Id, -1);
		PersistentObjects.Instance.GetIAPDialog().CloseStores();
	}

	/// <summary>
	/// Starts the store purchase for the SKU string, with SKUManager handling completion.
	/// </summary>
	private void Buy()
	{
		Debug.Log("Purchase button hit!");
		StoreDialog.Instance.Purchase(sku.Sku, SKUManager.onPurchaseComplete);
	}
}
