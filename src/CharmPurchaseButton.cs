/*
 * Drives one charm tile in the store. Start reads the SKU from the required PurchaseButton to find
 * its charm. OnCharmChanged then shows one of four state groups (active, idle, recharging,
 * locked), toggles the buy and use buttons and sets whether the tile can be selected. While the
 * tile is enabled it listens to CharmManager's change and add events, and each one re-evaluates
 * the tile against the equipped charm. UpdateCharmDataDisplay fills in the chips and exp bonus
 * percentages, and Update refreshes the countdown of whichever timed group is visible.
 */
using UnityEngine;

[RequireComponent(typeof(PurchaseButton))]
public class CharmPurchaseButton : MonoBehaviour
{
    [SerializeField]
    private GameObject IdleStateObjects;
    [SerializeField]
    private GameObject LockedStateObjects;
    [SerializeField]
    private GameObject RechargingStateObjects;
    [SerializeField]
    private GameObject ActiveStateObjects;
    [SerializeField]
    private GameObject BuyButton;
    [SerializeField]
    private GameObject UseButton;
    [SerializeField]
    private TimeContainer ActiveTimer;
    [SerializeField]
    private TimeContainer RechargeTimer;
    [SerializeField]
    private tk2dSprite CharmIcon;
    [SerializeField]
    private TextContainer UnlockLevel;
    [SerializeField]
    private GameObject VIPBonusObject;
    [SerializeField]
    private GameObject ChipsBonusObject;
    [SerializeField]
    private TextContainer VIPTextObject;
    [SerializeField]
    private TextContainer ChipsTextObject;
    [SerializeField]
    private GameObject CenteredLocation;
    [SerializeField]
    private TextContainer ScopeText;
    [SerializeField]
    private Shader GreyShader;
    [SerializeField]
    private Shader NormalShader;
    [SerializeField]
    private TextContainer TitleText;
    [SerializeField]
    private GameObject Description1;
    [SerializeField]
    private GameObject Description2;
    [SerializeField]
    private TextContainer UnlockText;

    private PurchaseButton _purchaseButton;

    /// <summary>
    /// Looks up the PurchaseButton on first use and caches it; RequireComponent guarantees one
    /// exists on this GameObject, so later reads skip GetComponent.
    /// </summary>
    private PurchaseButton purchaseButton { get { if (_purchaseButton == null) _purchaseButton = GetComponent<PurchaseButton>(); return _purchaseButton;  } }
    /// <summary>
    /// The charm this tile represents, resolved in Start from the PurchaseButton's SKU id; it stays
    /// null if CharmManager has no charm for that id, and then the bonus display is left untouched.
    /// </summary>
    private Charm charm;
    [SerializeField]
    private AudioClip CharmPurchasedSound;

    public Charm GetCharm()
    {
        return charm;
    }

    /// <summary>
    /// Hides all four groups first so only the requested one ends up visible. The locked group also
    /// greys the icon and title and hides the second description; any other group restores the
    /// normal shader and shows them again.
    /// </summary>
    private void ActivateState(GameObject state)
    {
        IdleStateObjects.SetActive(false);
        LockedStateObjects.SetActive(false);
        RechargingStateObjects.SetActive(false);
        ActiveStateObjects.SetActive(false);

        if (state == LockedStateObjects)
        {
            SetDescriptionLockedState(false);
            CharmIcon.GetComponent<MeshRenderer>().material.shader = GreyShader;
        }
        else
        {
            SetDescriptionLockedState(true);
            CharmIcon.GetComponent<MeshRenderer>().material.shader = NormalShader;
        }

        state.SetActive(true);
    }

    private void SetDescriptionLockedState(bool unlocked)
    {
        if (TitleText != null)
        {
            TitleText.SetColor(unlocked ? Color.white : Color.gray);
        }

        if (Description2 != null)
        {
            Description2.SetActive(unlocked);
        }
    }

    private void OnEnable()
    {
        CharmManager.OnCharmChanged += OnCharmChanged;
        CharmManager.OnCharmAdded += OnCharmAdded;
        // On first enable this runs before Start has resolved charm, so charm is still null. With
        // nothing equipped, null == null shows the active group; otherwise no group changes until
        // Start repeats the call.
        OnCharmChanged(CharmManager.EquippedCharm);
    }

    private void OnDisable()
    {
        CharmManager.OnCharmChanged -= OnCharmChanged;
        CharmManager.OnCharmAdded -= OnCharmAdded;
    }

    private void OnCharmAdded(Charm newCharm)
    {
        if (CharmPurchasedSound != null)
        {
            SFXPlayer.Instance.PlayClip(CharmPurchasedSound, 0.7f);
        }
        // Passes the equipped charm rather than the added one, because OnCharmChanged picks the
        // active state by comparing against what is equipped.
        OnCharmChanged(CharmManager.EquippedCharm);
    }

    private void OnCharmChanged(Charm newCharm)
    {
        Color color = Color.white;
        // Reset to selectable on every call; only the two locked branches below turn it off again.
        purchaseButton.Selectable = true;
        // The equipped charm takes the active state ahead of every other check, whether or not it
        // is owned or recharging.
        if (newCharm == charm)
        {
            ActivateState(ActiveStateObjects);
            color = Color.black;
        }
        else if (charm != null)
        {
            if (charm.Owned)
            {
                // An owned charm is usable while its bonus has not expired or once it is ready
                // again; only an expired charm that is not yet ready shows the recharge countdown.
                if (!charm.CharmBonus.IsExpired())
                {
                    ActivateState(IdleStateObjects);
                    BuyButton.SetActive(false);
                    UseButton.SetActive(true);
                }
                else
                {
                    if (charm.IsReady())
                    {
                        ActivateState(IdleStateObjects);
                        BuyButton.SetActive(false);
                        UseButton.SetActive(true);
                    }
                    else
                    {
                        ActivateState(RechargingStateObjects);
                    }
                }
            }
            else
            {
                // Two level gates are checked in order, and the first one the player has not
                // reached is shown. With unlock level 5, purchase level 10 and player level 7, the
                // first check passes and the tile locks showing 10.
                if (LevelRewardManager.GetUnlockLevelForCharm(charm.Name) > ExpManager.Level)
                {
                    ActivateState(LockedStateObjects);
                    UnlockLevel.SetText(LevelRewardManager.GetUnlockLevelForCharm(charm.Name).ToString());
                    BuyButton.SetActive(false);
                    purchaseButton.Selectable = false;
                }
                else if (LevelRewardManager.GetPurchaseLevelForCharm(charm.Name) > ExpManager.Level)
                {
                    ActivateState(LockedStateObjects);
                    UnlockLevel.SetText(LevelRewardManager.GetPurchaseLevelForCharm(charm.Name).ToString());
                    BuyButton.SetActive(false);
                    purchaseButton.Selectable = false;
                }
                else
                {
                    ActivateState(IdleStateObjects);
                    BuyButton.SetActive(true);
                }

                // Unowned charms never show the use button, whichever branch ran above.
                UseButton.SetActive(false);
            }
        }
        UpdateCharmDataDisplay();
    }
    
    private void Start()
    {
        // The PurchaseButton must have its sku assigned; its Id is the key used to find the charm.
        SKU sku = purchaseButton.sku;
        Debug.LogFormat("Charm Purchase button {0}", sku.Id);
        charm = CharmManager.GetCharm(sku.Id);
        if(charm != null) CharmIcon.SetSprite(charm.Image); 
        OnCharmChanged(CharmManager.EquippedCharm);
    }

    private void UpdateCharmDataDisplay()
    {
        if (null != charm)
        {
            if (charm.CharmBonus.HasEffectType(Boost.EffectType.CHIPS_WON))
            {
                ChipsBonusObject.SetActive(true);
                ChipsTextObject.gameObject.SetActive(true);
                var tmpInst = ChipsTextObject;
                if (tmpInst != null)
                    tmpInst.SetText(FormatPercentText(charm.CharmBonus.Effects[Boost.EffectType.CHIPS_WON]));
            }
            else
            {
                ChipsBonusObject.SetActive(false);
                ChipsTextObject.gameObject.SetActive(false);
            }

            if (charm.CharmBonus.HasEffectType(Boost.EffectType.EXP))
            {
                VIPBonusObject.SetActive(true);
                VIPTextObject.gameObject.SetActive(true);
                var tmpInst = VIPTextObject;
                if (tmpInst != null)
                    tmpInst.SetText(FormatPercentText(charm.CharmBonus.Effects[Boost.EffectType.EXP]));
            }
            else
            {
                VIPTextObject.gameObject.SetActive(false);
                VIPBonusObject.SetActive(false);
            }

            // center the visible bonus type if only one is available
            if (CenteredLocation != null && (VIPBonusObject.activeInHierarchy ^ ChipsBonusObject.activeInHierarchy))
            {
                GameObject container = null;
                if (VIPBonusObject.activeInHierarchy)
                {
                    container = VIPBonusObject.transform.parent.gameObject;
                }
                else
                {
                    container = ChipsBonusObject.transform.parent.gameObject;
                }
                container.transform.position = CenteredLocation.transform.position;
            }

        }
    }

    private string FormatPercentText(float scalar)
    {
        // Negative values already carry a minus sign, so only non-negative values get a '+': 0.25
        // gives '+25%', -0.1 gives '-10%' and 0 gives '+0%'.
        if (scalar < 0f)
        {
            return (scalar * 100).ToString() + "%";
        }

        return "+" + (scalar * 100).ToString() + "%";
    }

    private void Update()
    {
        // Only the timer of the visible group is refreshed, and it is read from the charm every
        // frame rather than counted down here; idle and locked groups have no countdown.
        if (null != charm)
        {
            if (RechargingStateObjects.activeInHierarchy)
            {
                RechargeTimer.Seconds = charm.SecondsUntilReady();
            }
            else if (ActiveStateObjects.activeInHierarchy)
            {
                ActiveTimer.Seconds = charm.CharmBonus.ActiveSecondsRemaining();
            }
        }
    }
}
