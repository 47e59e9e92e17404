using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton that drives the big spin Animator from BigSpinDataModel each frame and picks which
/// spin, if any, to start.
/// </summary>
public class BigSpinManager : MonoBehaviour
{
    private static BigSpinManager _instance = null;
    private static List<string> ValidBigSpinScenes = new List<string>() {  "preloading_scene","loading_scene", "lobby_scene"};

    [SerializeField] private TMPro.TextMeshPro SpinAmountWonTextMesh;
    [SerializeField] private TMPro.TextMeshPro WeelkyReturnAmountWonTextMesh;
    [SerializeField] private TMPro.TextMeshPro FriendBonusTextMesh;
    [SerializeField] private TMPro.TextMeshPro TotalWinAmountTextMesh;
    [SerializeField] private GameObject FriendVanishAnchor;
    [SerializeField] private GameObject BuyBigSpinPrefab;
    [SerializeField] private GameObject InputCatcher;

    private Animator m_animator;
    private WheelSpinAnimator m_wheelAnimator;

    private void Awake()
    {
        // A second copy removes its whole GameObject, so the first instance keeps its state across
        // scene loads and no duplicate wheel stays in the scene.
        if(_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(this);

            // The buy-spin prefab is created only by the surviving instance, so just one
            // BuySpinMediator exists and persists.
            if(BuyBigSpinPrefab != null)
            {
                GameObject instantiated = Instantiate(BuyBigSpinPrefab);
                DontDestroyOnLoad(instantiated);
            }
        }

        if(m_animator == null)
        {
            m_animator = GetComponent<Animator>();
        }

        if(m_wheelAnimator == null)
        {
            m_wheelAnimator = GetComponentInChildren<WheelSpinAnimator>(true);
        }

        if(FriendVanishAnchor != null)
        {
            BigSpinDataModel.SetFriendVanishAnchor(FriendVanishAnchor);
        }

        // The input catcher starts hidden; the on-screen state shows it and the off-screen state
        // or a cancel hides it again.
        if(InputCatcher != null)
        {
            BigSpinDataModel.InputCatcher = InputCatcher;
            BigSpinDataModel.InputCatcher.SetActive(false);
        }
    }
    /// <summary>
    /// Config arrives asynchronously; no spin starts until the model reports ConfigComplete.
    /// </summary>
    void Start()
    {
        SecureConfigHelper.getConfig("sc-dailyspinconfig", DeserializeSpinConfig);
    }

    void Update()
    {
        // Outside the listed scenes, or while a network error shows, nothing is synced and no spin
        // can start.
        if(!ValidBigSpinScenes.Contains(SceneManager.GetActiveScene().name) || PersistentDataManager.NetworkErrorDisplayed())
        {
            return;
        }

        // Sync runs before the start check, so triggers queued last frame reach the Animator
        // first.
        SyncStaticData();
        SyncDisplayText();

        // A new spin starts only when none is showing and the start trigger is not already
        // pending. Priority is FTUE, then daily, then bought, then the purchase offer.
        if(BigSpinDataModel.BigSpinIsOff && !m_animator.GetBool(BigSpinAnimationParameters.START_BIG_SPIN_TRIGGER) && BigSpinDataModel.ConfigComplete)
        {
            if(BigSpinDataModel.DoFTUESpin)
            {
                BigSpinDataModel.InitDataModelFromConfig(BigSpinConfigIDs.CONFIG_FTUE);
                // If the model could not build a wheel, nothing starts and the check repeats next
                // frame.
                if(BigSpinDataModel.BigSpinWheelInitialized)
                {
                    AdManager.Instance.HideBannerAds();

                    m_wheelAnimator.InitWheelFromModel(BigSpinDataModel.WheelData);
                    BigSpinDataModel.SetTrigger(BigSpinAnimationParameters.START_BIG_SPIN_TRIGGER, true);
                }
            }
            else if(BigSpinDataModel.DoDailySpin && PersistentDataManager.FTUEComplete())
            {
                BigSpinDataModel.InitDataModelFromConfig(BigSpinConfigIDs.CONFIG_DAILY);
                if(BigSpinDataModel.BigSpinWheelInitialized)
                {
                    AdManager.Instance.HideBannerAds();

                    m_wheelAnimator.InitWheelFromModel(BigSpinDataModel.WheelData);
                    // Only the daily spin turns on friend pictures.
                    SetFacebookProfilesActive(true);
                    BigSpinDataModel.SetTrigger(BigSpinAnimationParameters.START_BIG_SPIN_TRIGGER, true);
                }
            }
            else if(BigSpinDataModel.BoughtSpinAvailable && PersistentDataManager.FTUEComplete())
            {
                BigSpinDataModel.InitDataModelFromNextBoughtSpin();
                if(BigSpinDataModel.BigSpinWheelInitialized)
                {
                    AdManager.Instance.HideBannerAds();

                    m_wheelAnimator.InitWheelFromModel(BigSpinDataModel.WheelData);
                    BigSpinDataModel.SetTrigger(BigSpinAnimationParameters.START_BIG_SPIN_TRIGGER, true);

                    // Will trigger the tap to spin fade if there's an error getting the additional spin
                    BigSpinDataModel.SetTrigger(BigSpinAnimationParameters.TAP_TO_SPIN_TRIGGER, true);
                }
            }
            else if(BigSpinDataModel.DisplaySpinPurchaseOption)
            {
                BigSpinDataModel.InitDataModelFromConfig(BigSpinDataModel.PurchaseOptionConfig);
                if(BigSpinDataModel.BigSpinWheelInitialized)
                {
                    AdManager.Instance.HideBannerAds();

                    m_wheelAnimator.InitWheelFromModel(BigSpinDataModel.WheelData);
                    BigSpinDataModel.SetTrigger(BigSpinAnimationParameters.START_BIG_SPIN_TRIGGER, true);

                    // Trigger the buttons to animate in again
                    if(BigSpinDataModel.BuySpin != null && BigSpinDataModel.BuySpin.Anim != null)
                    {
                        // Out and off are both set so the buy buttons reset before the on-screen
                        // state plays them in again.
                        BigSpinDataModel.BuySpin.Anim.SetTrigger(BuySpinAnimationParameters.BUY_SPIN_OUT_TRIGGER);
                        BigSpinDataModel.BuySpin.Anim.SetTrigger(BuySpinAnimationParameters.BUY_SPIN_OFF_TRIGGER);
                    }
                }
            }
		}
    }

    public void SetFacebookProfilesActive(bool active)
    {
        FacebookProfileAnimationContainerMediator[] containerMediators = GetComponentsInChildren<FacebookProfileAnimationContainerMediator>(true);
        foreach(FacebookProfileAnimationContainerMediator containerMediator in containerMediators)
        {
            containerMediator.SetActive(active);
        }
    }

    /// <summary>
    /// Ignored until the collection state has set ReadyToCollect, so an early tap cannot end the
    /// spin.
    /// </summary>
    public void CollectTotal()
    {
        if(BigSpinDataModel.ReadyToCollect)
        {
            BigSpinDataModel.CurrentSpinComplete();
            AdManager.Instance.ShowBannerAds();
        }
    }

    public void PlayerTriggerSkipToEnd()
    {
        if(m_animator != null)
        {
            m_animator.SetBool(BigSpinAnimationParameters.PLAYER_TRIGGERED_SKIP_TO_END_BOOL, true);
        }
    }

    public void PlayWheelAppearAudio()
    {
        if(m_wheelAnimator != null)
            m_wheelAnimator.PlayWheelAppearAudio();
    }

    // Should only be modified by the QA big spin trigger button
    // Can modify an internal enum that is read only and should never be written to directly
    public static Animator Animator
    {
        get
        {
            return Instance.m_animator;
        }
    }

    // Should only be modified by the QA big spin trigger button
    // Can modify an internal enum that is read only and should never be written to directly
    public static WheelSpinAnimator WheelAnimator
    {
        get
        {
            return Instance.m_wheelAnimator;
        }
    }

    /// <summary>
    /// Logs with a stack trace but still returns null when accessed before Awake, so callers must
    /// check.
    /// </summary>
    public static BigSpinManager Instance
    {
        get
        {
            if(_instance == null)
            {
                Debug.LogErrorFormat("BigSpinManager instance attempting to be accessed before BigSpinManager is added to scene!\nStackTrace: {0}",
                    Environment.StackTrace);
            }
            return _instance;
        }
    }

    // Animators can only be set on an int basis
    private static int BigSpinTypeAsInt
    {
        get
        {
            if(Instance != null)
            {
                return Animator.GetInteger(BigSpinAnimationParameters.BIG_SPIN_TYPE_INT);
            }
            return -1;
        }
    }

    // Setter should only be modified by the QA big spin trigger button
    public BigSpinTypes BigSpinType
    {
        get
        {
            return Enum.IsDefined(typeof(BigSpinTypes), BigSpinTypeAsInt) ? (BigSpinTypes)BigSpinTypeAsInt : BigSpinTypes.INVALID_TYPE;
        }

        private set
        {
            if(Instance != null)
            {
                Animator.SetInteger(BigSpinAnimationParameters.BIG_SPIN_TYPE_INT, (int)value);
            }
            else
            {
                Debug.LogErrorFormat("ERROR: Attempting to set BigSpinType before BigSpinManager has been instantiated.\nType: {0}\nStackTrace: {1}",
                    value, Environment.StackTrace);
            }
        }
    }

    /// Updates the which type of Animations are enabled.
    private void UpdateSpinType()
    {
        // Layer weights are redone only when the type changes, not every frame.
        if (BigSpinType != BigSpinDataModel.BigSpinType)
        {
            BigSpinType = BigSpinDataModel.BigSpinType;
            UpdateAnimationLayerWeights();
        }
    }

    /// Updates other big spin manager about which animation state are we in.
    private void UpdateSpinState()
    {
        // Only layer 0's state is published to the model.
        int currentAnimationStateHash = m_animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
        if (BigSpinDataModel.CurrentAnimationStateHash != currentAnimationStateHash)
        {
            BigSpinDataModel.CurrentAnimationStateHash = currentAnimationStateHash;
        }
    }

    /// Updates any set triggers. Check to see if they are supported and enables/disable them based on what's into the models
    private void UpdateTriggers()
    {
        // Triggers missing from this controller are dropped without notice, since the whole queue
        // is cleared either way; a false value resets a trigger rather than setting it.
        foreach (KeyValuePair<string, bool> triggerToSet in BigSpinDataModel.TriggersToSet)
        {
            if (AnimatorContainsParameter(m_animator, triggerToSet.Key))
            {
                if (triggerToSet.Value)
                {
                    m_animator.SetTrigger(triggerToSet.Key);
                }
                else
                {
                    m_animator.ResetTrigger(triggerToSet.Key);
                }
            }
        }
        BigSpinDataModel.TriggersToSet.Clear();
    }


    private void SyncDisplayText()
    {
        if(SpinAmountWonTextMesh != null)
            SpinAmountWonTextMesh.SetText(BigSpinDataModel.SpinWinAmountString);
        if(WeelkyReturnAmountWonTextMesh != null)
            WeelkyReturnAmountWonTextMesh.SetText(BigSpinDataModel.ReturnWinAmountString);
        if(FriendBonusTextMesh != null)
            FriendBonusTextMesh.SetText(BigSpinDataModel.FriendWinAmountString);
        if(TotalWinAmountTextMesh != null)
            TotalWinAmountTextMesh.SetText(BigSpinDataModel.TotalWinAmountString);
    }

    /// Propagates all the attributes from the data to the Big Spin Manager which is used to drive the animations.
    private void SyncStaticData()
    {
        UpdateSpinType();
        UpdateSpinState();
        UpdateTriggers();
    }

    /// Sets the spin config type for weekly, daily or first
    private void DeserializeSpinConfig( string config)
    {
        // A null config means the key is missing: asking again would answer null at once, so no
        // spin starts.
        if (config != null)
        {
            BigSpinDataModel.SetWheelConfigs(config);
        }
        else
        {
            Debug.LogError("BigSpinManager: no sc-dailyspinconfig config");
        }
    }

    /// Checks if class instance contains the given string in its parameter names
    private bool AnimatorContainsParameter(Animator anim, string ParamName)
    {
        // Linear scan of all parameters for every queued trigger.
        foreach(AnimatorControllerParameter param in anim.parameters)
        {
            if(param.name == ParamName)
            {
                return true;
            }
        }
        return false;
    }

    /// Updates the animations to enable/disable based on the spin type. 
    private void UpdateAnimationLayerWeights()
    {
        // Sets all layers to 0 and then re-enables them
        // The assumption is there will be more negative animations so this avoids the logic of
        // writing all of them out => is something shared
        for (int i = 1; i < 4; ++i)
        {
            m_animator.SetLayerWeight(i, 0f);
        }
        m_animator.SetLayerWeight(0, 1);

        // The states of the layers match names as well (purchase == 2 == bought spin, daily == 1 == daily spin) ect..
        switch (BigSpinType)
        {
            case BigSpinTypes.BOUGHT_SPIN:
                m_animator.SetLayerWeight(2, 1);
                break;
            case BigSpinTypes.DAILY_SPIN:
                m_animator.SetLayerWeight(1, 1);
                break;
            case BigSpinTypes.FTUE_SPIN:
                m_animator.SetLayerWeight(3, 1);
                break;
            default:
                // Set during the update loop is based on the enums so 
                // if anything isn't set appropriately then it will default to disabling All layers
                break;
        }
    }
}
