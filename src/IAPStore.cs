/*
 * Builds one store's list of purchase buttons from SKU data and keeps a single button selected.
 * PopulateStore runs on enable, and from Update while no SKU list is loaded. It clears old
 * buttons, creates one per SKU, and counts the shown SKUs and sales. After a short delay it
 * resizes the scroll area and aligns the layout. Selecting a button deselects the previous one
 * and, for charm buttons, fills a shared charm description panel that PopulateStore creates once.
 * Disabling the store clears the selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using PRSVault.Unity.Data;

public class IAPStore : MonoBehaviour {
    [SerializeField] private string StoreName;
    [SerializeField] private GameObject PurchaseButtonPrefab;
    [SerializeField] private GameObject StoreVideoAdButtonPrefab;
    [SerializeField] private Transform PurchaseButtonContainer;
    [SerializeField] private tk2dUIScrollableArea ScrollArea;

    [SerializeField] private GameObject CharmDescriptionPrefab;
    [SerializeField] private HorizontalLayoutGroup layoutGroup;
    private CharmDescriptionController charmDesc;

    private List<SKU> skulist = null;
    /// <summary>
    /// Stays -1 until PopulateStore has run past the SKU lookup; after that it holds the number of
    /// buttons actually added.
    /// </summary>
    private int displayedSKUCount = -1;
    private bool saleItemDisplayed = false;

    private PurchaseButton selectedButton;

    public string GetStoreName() {
        return this.StoreName;
    }

    public int DisplayedSKUCount {
        get { return this.displayedSKUCount; }
    }

    public bool SaleItemDisplayed {
        get { return this.saleItemDisplayed; }
    }

    public void SelectButton(PurchaseButton button) {
        // Reselecting the same button does nothing, so the description panel is not reset.
        if (selectedButton == button) {
            return;
        }

        //store the button to only have one button selected at a time
        if (selectedButton != null) {
            selectedButton.Selected = false;
        }
        selectedButton = button;
        if (selectedButton != null) {
            selectedButton.Selected = true;
            CharmPurchaseButton cb = selectedButton.GetComponent<CharmPurchaseButton>();
            if (cb != null) {
                this.charmDesc.Charm = cb.GetCharm();
                this.charmDesc.gameObject.SetActive(true);
            }
        } else {
            // Passing null clears the selection and hides the description panel; OnDisable relies
            // on this.
            this.charmDesc.Charm = null;
            this.charmDesc.gameObject.SetActive(false);
        }
    }

    public void PopulateStore() {
        this.skulist = SKUManager.GetSKUSForStore(this.StoreName);
        // Null means no SKU data for this store name; skulist stays null, so Update retries every
        // frame.
        if (this.skulist == null) {
            Debug.LogErrorFormat("IAPStore: No SKU data for store: {0}", this.StoreName);
            return;
        }

        if (this.charmDesc == null) {
            GameObject o = (GameObject)Instantiate(this.CharmDescriptionPrefab);
            if (o != null) {
                this.charmDesc = o.GetComponent<CharmDescriptionController>();
                if (this.charmDesc == null) {
                    Debug.LogError("IAPStore: Charm Desc Prefab does not contain a CharmDescriptionController component");
                }
                o.transform.SetParent(this.transform, true);
                o.SetActive(false);
            }
        }

        // Destroy takes effect at the end of the frame, so the children stay in place and the
        // index loop visits each one.
        for (int i = 0; i < this.PurchaseButtonContainer.childCount; i++) {
            Transform child = this.PurchaseButtonContainer.GetChild(i);

            Destroy(child.gameObject);
        }

        this.displayedSKUCount = 0;
        this.saleItemDisplayed = false;
        bool isEmpty = true;
        foreach (SKU sku in this.skulist) {

            // Charms already owned are left out of the charm store entirely.
            if (this.StoreName == "charms" && CharmManager.IsCharmOwned(sku.Id)) {
                continue;
            }

            GameObject button = this.InstantiateButtonPrefab(sku);

            // Null means the prefab lacked its component or the video ad is unavailable; such SKUs
            // are neither counted nor shown.
            if (button != null) {
                if (sku.Sale != null && sku.Sale != string.Empty) {
                    this.saleItemDisplayed = true;
                }

                button.transform.SetParent(this.PurchaseButtonContainer, false);          
                this.displayedSKUCount++;
                isEmpty = false;
            }

            // The list is cut off at the first unowned charm that has any unlock level, or a
            // purchase level above the player's level, after that charm's own button is added. For
            // example, at player level 5 a charm with purchase level 8 is shown and every later
            // SKU is skipped.
            if (this.StoreName == "charms" || this.StoreName == "collection") {
                Charm charm = CharmManager.GetCharm(sku.Id);
                if (!charm.Owned) {
                    if (LevelRewardManager.GetUnlockLevelForCharm(charm.Name) >= 0 ||
                        LevelRewardManager.GetPurchaseLevelForCharm(charm.Name) > ExpManager.Level) {
                        break;
                    }
                }
            }
        }

        if (!isEmpty)
        {
            // Runs UpdateContent by name after 0.1 seconds; it is skipped when no button was
            // added.
            this.Invoke("UpdateContent", 0.1f);
        }
    }

    /// <summary>
    /// Returns true only outside the lobby, when the SKU's charm bonus does not cover the current
    /// scene.
    /// </summary>
    private bool CharmCannotBeUsedInCurrentGame(SKU sku)
    {
        Scene current = SceneManager.GetActiveScene();

        if (current.name == Lobby.SCENE_NAME)
        {
            return false; //can be used anywhere when in the lobby.
        }

        Charm charm = CharmManager.GetCharm(sku.Id);
        return !charm.CharmBonus.IsBoostInScope(current.name);
    }

    private GameObject InstantiateButtonPrefab(SKU sku) {
        // SKUs of type specialOffer become video-ad buttons; every other type gets a purchase
        // button.
        switch (sku.Type) {
            case "specialOffer":
                return this.InstantiateVideoAdPrefab(sku);
            default:
                return this.InstantiatePurchaseButtonPrefab(sku);
        }
    }

    private GameObject InstantiatePurchaseButtonPrefab(SKU sku) {
        GameObject clone = (GameObject)Instantiate(this.PurchaseButtonPrefab);

        PurchaseButton button = clone.GetComponent<PurchaseButton>();
        if (button == null) {
            Debug.LogError("IAPStore: PurchaseButtonPrefab does not contain a PurchaseButton component");
            return null;
        }

        button.store = this;
        button.sku = sku;
        button.Refresh();
        return clone;
    }

    private GameObject InstantiateVideoAdPrefab(SKU sku)
    {
        // Ask the VideoAdManager whether this V4VC ad is available
        // We might not even instantiate the video ad prefab if the reward ad is unavailable
        VideoAdManager vMgr = PersistentObjects.Instance.GetVideoAdManager();
        if (vMgr.IsV4VCAdAvailable(sku.Id))
        {
            GameObject clone = (GameObject)Instantiate(this.StoreVideoAdButtonPrefab);
            StoreVideoAdButton button = clone.GetComponent<StoreVideoAdButton>();
            button.sku = sku;
            return clone;
        }
        else
        {
            return null;
        }
    }

    private void UpdateContent()
    {
        this.ScrollArea.ContentLength = this.ScrollArea.MeasureContentLength();

        if (layoutGroup != null)
        {
            // More than three buttons are left-aligned from x 0; three or fewer are centred and
            // shifted to x -62.
            if (DisplayedSKUCount > 3)
            {
                this.layoutGroup.childAlignment = TextAnchor.MiddleLeft;
                this.layoutGroup.transform.SetLocalPosX(0);
            }
            else
            {
                this.layoutGroup.childAlignment = TextAnchor.MiddleCenter;
                this.layoutGroup.transform.SetLocalPosX(-62);
            }
        }
    }

    private void OnEnable() {
        this.PopulateStore();
    }

    private void OnDisable() {
        this.SelectButton(null);        
    }

    private void Update() {
        if (this.skulist == null) {
            this.PopulateStore();
        }
    }    
}
