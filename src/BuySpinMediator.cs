/*
 * Drives the buy-spin purchase panel: the first instance registers itself as the data model's
 * BuySpin, starts a store purchase and handles both outcomes. A completed purchase logs analytics,
 * plays a sound, adds the offered config as a bought spin, animates the panel out and sets the
 * tap-to-spin trigger. A cancel clears the offer, unsets the start trigger, sets the cancelled
 * trigger, hides the input catcher and logs the cancel. Main-animator triggers go through
 * BigSpinDataModel.SetTrigger rather than an Animator.
 */
using static Billing;
using System;
using UnityEngine;

public class BuySpinMediator : MonoBehaviour
{
    [SerializeField]
    private AudioClip BigSpinPurchaseComplete;

    private Animator m_Animator;
    public Animator Anim
    {
        get
        {
            return m_Animator;
        }
    }

    /// <summary>
    /// True once the layer-0 clip reaches its end. It is also true when there is no animator, so a
    /// wait on it still ends.
    /// </summary>
    public bool CurrentAnimationComplete
    {
        get
        {
            if (m_Animator != null)
            {
                return m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f;
            }

            return true;
        }
    }

    void Awake()
    {
        // Only the first instance to wake is registered; later copies leave the model's reference
        // unchanged.
        if (BigSpinDataModel.BuySpin == null)
        {
            BigSpinDataModel.BuySpin = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Anim stays null until Start runs, which is why each use checks it for null.
        m_Animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ConfirmPurchase()
    {
        // An unpaid purchase takes the cancelled path: the offer is cleared and the cancel logged.
        StoreDialog.Instance.Purchase("com.wildtangent.wildtangentcasino.special.bigspin", OnPurchaseComplete, item => CancelPurchaseButtonPressed());
    }

    public void CancelPurchaseButtonPressed()
    {
        CancelPurchase();

        if (Anim != null)
        {
            Anim.SetTrigger(BuySpinAnimationParameters.BUY_SPIN_OUT_TRIGGER);
            Anim.SetTrigger(BuySpinAnimationParameters.BUY_SPIN_OFF_TRIGGER);
        }
    }

    /// <summary>
    /// Static, so it needs no panel instance; unlike CancelPurchaseButtonPressed, it does not
    /// animate the panel out.
    /// </summary>
    public static void CancelPurchase()
    {
        BigSpinDataModel.PurchaseOptionConfig = null;
        BigSpinDataModel.SetTrigger(BigSpinAnimationParameters.START_BIG_SPIN_TRIGGER, false);
        BigSpinDataModel.SetTrigger(BigSpinAnimationParameters.PURCHASE_SPIN_CANCELLED_TRIGGER, true);

        if(BigSpinDataModel.InputCatcher != null)
        {
            BigSpinDataModel.InputCatcher.SetActive(false);
        }

        AnalyticsHelper.BigSpinPurchaseCanceled();
    }

    private void OnPurchaseComplete(Item item)
    {
        Debug.Log(string.Format("BuyBigSpinDialog.OnPurchaseComplete()\nAdditional spin purchase completed!"));

        // Analytics errors are logged and swallowed, so the sound, bought spin and triggers below
        // still follow.
        try
        {
            AnalyticsHelper.LogPurchase(item.id);
            AnalyticsHelper.BigSpinPurchased("Lobby");
        }
        catch(Exception err)
        {
            Debug.LogErrorFormat("BuyBigSpinDialog.OnPurchaseComplete()\nException: {0}", err.Message);
        }
        if(BigSpinPurchaseComplete != null)
            SFXPlayer.Instance.PlayClip(BigSpinPurchaseComplete);

        // PurchaseOptionConfig must still hold the offer here, since CancelPurchase and leaving
        // the off-screen state both set it to null.
        BigSpinDataModel.AddBoughtSpin(BigSpinDataModel.PurchaseOptionConfig, true);

        // Buy spin animates out
        if(Anim != null)
        {
            Anim.SetTrigger(BuySpinAnimationParameters.BUY_SPIN_OUT_TRIGGER);
            Anim.SetTrigger(BuySpinAnimationParameters.BUY_SPIN_OFF_TRIGGER);
        }

        // Tap to spin and big spin animate in
        BigSpinDataModel.SetTrigger(BigSpinAnimationParameters.TAP_TO_SPIN_TRIGGER, true);
    }
}
