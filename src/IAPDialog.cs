/*
 * Opens and closes the store dialog and picks which store tab it shows. Each open method records a
 * store index. It then either reruns OnShow when the dialog is already visible, or hides banner
 * ads and shows the dialog. The dialog interface calls OnShow and OnHide, which are wired in
 * Awake. OnShow switches to the recorded store, logs the open with a source tag, and resets both
 * the index and the tag.
 */
using UnityEngine;

public class IAPDialog : MonoBehaviour {
    /// <summary>
    /// Source tag for the next store-open log; when it is left empty, OnShow fills it from the
    /// current scene, and it is cleared after each open.
    /// </summary>
    public static string OpenTag = string.Empty;

    [SerializeField] private StoreSwitcher switcher;

    /// <summary>
    /// Index of the store to show on the next OnShow; it is reset to 0 afterwards.
    /// </summary>
    private int store;

    [SerializeField] private DialogInterface dialogInterface;
    [SerializeField] private GameObject storeDialog;

    public DialogInterface Interface {
        get { return this.dialogInterface; }
    }

    public bool IsStoreShowing() {
        return this.storeDialog.activeInHierarchy;
    }

    void Awake() {
        this.dialogInterface.showAction = this.OnShow;
        this.dialogInterface.hideAction = this.OnHide;
    }


    public void OpenChipstore() {
        this.OpenStore(0);
    }

    public void OpenCharmstore() {
        this.OpenStore(1);
    }

    public void OpenCollection() {
        this.OpenStore(2);
    }

    public void OpenSpecials() {
        this.OpenStore(3);
    }

    private void OpenStore(int storeNum) {
        this.store = storeNum;
        if (this.IsStoreShowing()) {
            this.OnShow();
        }
            else
        {
            AdManager.Instance.HideBannerAds();
            this.dialogInterface.Show();
        }
    }

    public void HideIAPDialog() {
        this.dialogInterface.Hide();
    }

    public void OpenStore(string storeName) {
        this.store = this.switcher.GetIndexForStore(storeName);
        if (this.IsStoreShowing()) {
            this.OnShow();
        }
        else
        {
            AdManager.Instance.HideBannerAds();
            this.dialogInterface.Show();
        }
    }

    public void CloseStores() {
        this.switcher.Switch(-1);
        this.dialogInterface.Hide();
    }

    private void OnShow() {
        this.switcher.Switch(this.store);
        if (IAPDialog.OpenTag == string.Empty) {
            if (Application.loadedLevelName == Lobby.SCENE_NAME) {
                IAPDialog.OpenTag = "lobby_button";
            } else {
                IAPDialog.OpenTag = "slot_button";
            }
        }

        AnalyticsHelper.LogStoreOpen(this.switcher.GetNameForStoreIndex(store), IAPDialog.OpenTag);
        this.store = 0;
        IAPDialog.OpenTag = string.Empty;
    }

    private void OnHide() {
        AdManager.Instance.ShowBannerAds();
        AnalyticsHelper.LogStoreNoPurchase();
    }
}
