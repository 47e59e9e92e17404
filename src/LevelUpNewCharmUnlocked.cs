/*
 * Charm-unlocked dialog that reuses the charm display for the first charm in an
 * UnlockCharmPurchase message. It adds sale and normal prices, looked up through Unibiller from
 * the charm's "50sale" SKU. Buying goes through the store dialog; on completion the dialog is
 * dismissed and the purchase passed to SKUManager.
 */
using UnityEngine;

public class LevelUpNewCharmUnlocked : LevelUpNewCharm {
	[SerializeField] TMPro.TextMeshPro salePrice;
	[SerializeField] TMPro.TextMeshPro normalPrice;

    SKU charmSku;

	public override void AddMessage (MessageSystem.BaseMessage msg)
	{
		// The base AwardNewCharm check fails for this message type, so the display is set only
		// below.
		base.AddMessage (msg);
		
		if (message is MessageSystem.UnlockCharmPurchase) {
			string[] newCharms = (message as MessageSystem.UnlockCharmPurchase).UnlockedCharms;
			if (null != newCharms && newCharms.Length > 0) {
                SetDisplayToCharm(CharmManager.GetCharm(newCharms[0]));
            }
		}
    }

    protected override void SetDisplayToCharm (Charm charm)
    {
        base.SetDisplayToCharm (charm);

        charmSku = SKUManager.GetSKUFromCharm(charm, "50sale");

        PurchasableItem itemBefore = Unibiller.GetPurchasableItemById(charmSku.NonSaleSku);
        PurchasableItem itemAfter = Unibiller.GetPurchasableItemById(charmSku.Sku);

        if ((null != salePrice) && (null != itemAfter))
            salePrice.SetText(itemAfter.localizedPriceString);

        if ((null != normalPrice) && (null != itemBefore))
	        normalPrice.SetText(itemBefore.localizedPriceString);
    }
	
	public void PurchaseCharm() {
	    // No purchase starts until a charm has been displayed and its SKU looked up.
	    if(null != charmSku) {
	        StoreDialog.Instance.Purchase(charmSku.Sku, onPurchaseComplete, null);
	    }
	}

    void onPurchaseComplete(Billing.Item item) {
        // Dismiss upsell
        DismissDialog();

		// This sets the charm as being purchased
        SKUManager.onPurchaseComplete(item);
    }
}
