/*
 * Drives the on-screen interface of a video poker table with a Hi-Lo side game. It turns button
 * presses into delegate events that a game controller subscribes to, and it shows rule, bet,
 * balance, combo and winning-hand state on Unity UI components. It swaps between landscape and
 * portrait layouts when the DeviceChange component reports an orientation or resolution change,
 * reading the sizes from inspector-set UIControlParameters. Most HUD work, Hi-Lo texts and
 * animated dialogs go to a sibling UIControllerWithNewHud that Awake caches. Start caches child
 * references and restores the saved game variant after the splash, and the layout and bust-screen
 * methods use those cached references.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using TMPro;
using System.Collections.Generic;

/// <summary>
/// Plain button callback; the bet, deal and lobby events below use it and are raised with no
/// arguments.
/// </summary>
public delegate void OnButtonClickDelegate();
/// <summary>
/// Variable-argument callback, so one delegate type can take a rule index, a single bool, or a bool
/// plus a Hi-Lo state, as the calls in this class do.
/// </summary>
public delegate void OnButtonClickDelegateW(params object[] args);
/// <summary>
/// Callback that returns a result; Button_Click_OutofChips hides the bust UI only when it returns
/// true.
/// </summary>
public delegate bool OnButtonClickDelegateOut();
/// <summary>
/// Lets the UI ask the game for its current state through an out parameter, as
/// ShowChooseRulePanelExtended does.
/// </summary>
public delegate void ParamDelegateW(out VideoPokerController.GameState x);

[RequireComponent(typeof(DeviceChange))]
public class UIController : MonoBehaviour
{
    // functions
    public OnButtonClickDelegate Button_Click_IncreaseBet_Event;
    /// <summary>
    /// The button handlers raise these events with no null check, so each must have a subscriber
    /// before its button can be pressed. GameToLobbyCallback is the only one checked for null
    /// before it is raised.
    /// </summary>
    public OnButtonClickDelegate Button_Click_DecraseBet_Event;
    public OnButtonClickDelegate Button_Click_Deal_Event;
    public OnButtonClickDelegate Button_Click_MaximizeBet_Event;
    public OnButtonClickDelegateW Button_Click_Rule_Event;
    public OnButtonClickDelegateOut Button_Click_OutOfChips_Event;
    public OnButtonClickDelegateW Button_Click_TestHiLoGame_Event;
    public OnButtonClickDelegate GameToLobbyCallback;
    public OnButtonClickDelegate BonusWinCallback;
    public OnButtonClickDelegate PayoutWinCallback;
    public OnButtonClickDelegate SaveSettings;
    public OnButtonClickDelegate EndHiloImmediately_Event;
    public ParamDelegateW OnGetStateEvent;

    /// <summary>
    /// Read-only access to the serialized chip start point, so other code can read it but cannot
    /// replace it.
    /// </summary>
    public Transform ChipStartPoint { get { return chipStartPoint; } }

    #region User Interface components
    [Space]
    [Header("--------- User Interface References -----------")]
    [SerializeField]
    protected Image CurrentRuleImage;

    [SerializeField]
    protected SpriteReferenceByName[] CurrentRuleImages;
    [SerializeField]
    protected UIControlParameters CurrentRuleImagePositions;

    [SerializeField]
    protected Text CurrentBetAmount;


    [SerializeField]
    protected GridLayoutGroup CombosGridLayout;

    [SerializeField]
    protected UIControlParameters CombosGridLandscapeParameters;

    [SerializeField]
    protected UIControlParameters CombosGridPortraitParameters;

    [SerializeField]
    protected LabelComboView[] LabelComboRef;


    [SerializeField]
    protected RectTransform[] ImageCurrentBetMultiplier;


    [SerializeField]
    protected UIControlParameters[] ImageCurrentBetPortraitParams;

    [SerializeField]
    protected UIControlParameters[] ImageCurrentBetLandscapeParams;


    [SerializeField]
    protected GameObject WinningHandGameObject;

    [SerializeField]
    protected RectTransform GameModeLogo;

    [SerializeField]
    protected RectTransform ButtonExtraSettingsLandscape;

    [SerializeField]
    protected RectTransform ButtonExtraSettingsPortrait;

    [Header("Winning Hand for each Game Variant/Rule (uses index of rule)")]
    [SerializeField]
    protected TextMeshProUGUI[] WinningHandText;

    [Header("--------- User Interface Player Balance -----------")]
    [SerializeField]
    protected Text CurrentBalanceLabel;

    /// <summary>
    /// Index of the bet multiplier image that is currently shown, so the next
    /// SetupCurrentMultiplier call can hide it.
    /// </summary>
    Int32 currActiveElement = 0;
    /// <summary>
    /// Row and column of the last highlighted combo payout, kept so ResetLastCombo can repaint that
    /// cell. Both start at 0.
    /// </summary>
    int lastRow = 0;
    int lastColumn = 0;
    /// <summary>
    /// First child of ChooseRulePanel, cached in Start. The layout methods resize it, and its
    /// active flag tells the HUD whether the menu is open.
    /// </summary>
    Transform chooseRuleScrollview;

    #endregion

    #region Gameplay Buttons
    [Header("--------- Gameplay Buttons References -----------")]

    [SerializeField]
    protected RectTransform CardsPanelRect;

    [SerializeField]
    protected UIControlParameters CardsPanelRectLandscapeParameters;

    [SerializeField]
    protected UIControlParameters CardsPanelRectPortraitParameters;

    [SerializeField]
    protected Transform CardsRoot3D;

    [SerializeField]
    protected Button[] ButtonCurrentCards;

    [SerializeField]
    protected Button[] ButtonBetAmountProcessing;

    [SerializeField]
    protected CanvasGroup BetAmountCanvasGroup;

    [SerializeField]
    protected Button ButtonDeal;

    [SerializeField]
    protected Text ButtonDealText;

    [SerializeField]
    protected Button ButtonBack;

    [Header("--------- Option Setup -----------")]
    [SerializeField]
    protected Color ColorForCombo = Color.yellow;

    [SerializeField]
    protected Color DefaultColorForCombo = Color.white;

    [Header("--------- Rules UI -----------")]

    [SerializeField]
    protected Image ChooseRulePanel;

    [SerializeField]
    protected RectTransform ChooseRuleContent;

    [SerializeField]
    protected UIControlParameters ChooseRuleLandscapeParameters;

    [SerializeField]
    protected UIControlParameters ChooseRulePortraitParameters;

    [Header("--------- Out of chips/bonus wheel References -----------")]
    [SerializeField]
    protected RectTransform OutOfChipsScreen;
    [SerializeField]
    protected GameObject BonusWheel;
    [SerializeField]
    protected bool useCodeWheelScaling = false;
    [SerializeField]
    protected Vector2 portraitWheelScaleVector = new Vector2(0.7f, 0.7f);

    /// <summary>
    /// Second child of BonusWheel, cached in Start and scaled only when useCodeWheelScaling is on.
    /// </summary>
    RectTransform bonusWheelRectUI;

    [Obsolete("Use GameCoreData.currentVariant")]
    public Int32 WinningHandIndex { get; set; }
    #endregion
    #region QuitDialog stuff
    [Header("----------- Quit Dialog -----------------------")]
    [SerializeField]
    protected RectTransform QuitDialogRectTransform;

    [SerializeField]
    protected RectTransform LoadingDialogRectTransform;

    protected UIControllerWithNewHud _uiControllerAdditionComp;
    #endregion

    #region Casino Stuff
    [Header("--------- casino refs -----------")]
    [SerializeField]
    private Transform chipStartPoint;

    #endregion
    /// <summary>
    /// Runs before OnEnable, so the sibling HUD component is cached before OnEnable subscribes to
    /// its callbacks.
    /// </summary>
    void Awake()
    {
        _uiControllerAdditionComp = GetComponent<UIControllerWithNewHud>();

    }

    void Start()
    {
        // Asks Unity for a 60 fps target before the rest of the setup.
        Application.targetFrameRate = 60;

        // Shows the banner, then clears the enabled flag on the shared ad manager.
        AdManager.Instance.ShowBannerAds();
        AdManager.Instance.BannerAdsEnabled = false;
        // Child lookups by index and by name assume this scene hierarchy and must finish before
        // any layout update, which reads these cached references.
        chooseRuleScrollview = ChooseRulePanel.transform.GetChild(0);
        BonusWheel.SetActive(false);
        bonusWheelRectUI = BonusWheel.transform.GetChild(1).GetComponent<RectTransform>();
        bustOutBtnText = OutOfChipsScreen.FindChild("Btn_winfreechips").FindChild("text").GetComponent<TextMeshProUGUI>();
        bustOutMsg = OutOfChipsScreen.FindChild("TextBustMsg").GetComponent<TextMeshProUGUI>();
        payoutBonusTable = _uiControllerAdditionComp.ThisHiLoButtonsCanvas.transform.FindChild("payout_bar").GetComponent<RectTransform>();
        // The last child of the winning-hand object holds the two-line texts, and their shared
        // parent is the object scaled and toggled as one group.
        top2WinningHandText = WinningHandGameObject.transform.GetChild(WinningHandGameObject.transform.childCount - 1).transform.GetComponentsInChildren<TextMeshProUGUI>();
        top2WinningHandTextParent = top2WinningHandText[0].transform.parent;
        // Hi-Lo buttons start faded out, because ShowHILOMainElements passes the inverse flag to
        // the HUD.
        ShowHILOMainElements(false);
        TMPro.FastAction fa = new TMPro.FastAction();
        // Deferred until the splash finishes. It reads the saved variant index and applies it
        // through Button_Press_Rule, which closes the rule menu and raises the rule event.
        fa.Add(() =>
        {
            var index = PersistentObjects.Instance.GetCurrentGameVariant();
            Debug.LogFormat("Starting variant {0}", index);
            Button_Press_Rule(index);
        });
        _uiControllerAdditionComp.StartSplash(fa);
    }

    void OnEnable()
    {
        // Subscribes when enabled and unsubscribes with the same handlers in OnDisable, so a
        // disabled controller gets no layout or HUD callbacks and no handler is added twice.
        DeviceChange.OnOrientationChange += DeviceChange_OnOrientationChange;
        DeviceChange.OnResolutionChange += DeviceChange_OnResolutionChange;
        _uiControllerAdditionComp.BonusWinCallback += SetNewBonusAmount;
        _uiControllerAdditionComp.PayoutCallback += SetPayoutAmount;
        _uiControllerAdditionComp.SaveSettingsCallback += SetSettings;
    }

    void OnDisable()
    {
        DeviceChange.OnOrientationChange -= DeviceChange_OnOrientationChange;
        DeviceChange.OnResolutionChange -= DeviceChange_OnResolutionChange;
        _uiControllerAdditionComp.BonusWinCallback -= SetNewBonusAmount;
        _uiControllerAdditionComp.PayoutCallback -= SetPayoutAmount;
        _uiControllerAdditionComp.SaveSettingsCallback -= SetSettings;
    }

    private void DeviceChange_OnOrientationChange(ScreenOrientation obj)
    {
        Debug.Log("DeviceChange_OnOrientationChange::" + obj.ToString());
        // Any orientation that is not one of the two portrait values, such as an unknown or
        // face-up reading, falls back to the landscape layout.
        switch (obj)
        {
            case ScreenOrientation.LandscapeLeft:
            case ScreenOrientation.LandscapeRight:
                UpdateElementsForLandscapeMode();
                break;
            case ScreenOrientation.Portrait:
            case ScreenOrientation.PortraitUpsideDown:
                UpdateElementsForPortraitMode();
                break;
            default:
                UpdateElementsForLandscapeMode();
                break;
        }
    }

    private void DeviceChange_OnResolutionChange(Vector2 obj)
    {
        Debug.Log("DeviceChange_OnResolutionChange::" + obj.ToString());
        // Chooses a layout from the resolution: only width greater than height gives landscape, so
        // a square 1000x1000 screen gets the portrait layout.
        if (obj.x > obj.y)
        {
            UpdateElementsForLandscapeMode();
        }
        else
        {
            UpdateElementsForPortraitMode();
        }
    }

    /// <summary>
    /// Puts every element into its landscape size and position. The fixed 3D card offset, the unit
    /// scales and the rule menu offset of 100 undo what the portrait pass sets, and the HUD is then
    /// told to reposition its main buttons.
    /// </summary>
    private void UpdateElementsForLandscapeMode()
    {
        CardsPanelRect.sizeDelta = CardsPanelRectLandscapeParameters.parameters[0];
        CombosGridLayout.cellSize = CombosGridLandscapeParameters.parameters[0];
        // RectOffset takes left, right, top, bottom, so only left and top padding come from the
        // parameters and the other two are zero.
        CombosGridLayout.padding = new RectOffset((int)CombosGridLandscapeParameters.parameters[1].x, 0, (int)CombosGridLandscapeParameters.parameters[1].y, 0);
        RectTransform combosRectTransform = CombosGridLayout.GetComponent<RectTransform>();
        combosRectTransform.sizeDelta = CombosGridLandscapeParameters.parameters[2];
        combosRectTransform.anchoredPosition = CombosGridLandscapeParameters.parameters[3];
        // Reads the landscape parameter array at the same index, so it must be at least as long as
        // the image array.
        for (int i = 0; i < ImageCurrentBetMultiplier.Length; i++)
        {
            ImageCurrentBetMultiplier[i].anchoredPosition = ImageCurrentBetLandscapeParams[i].parameters[0];
            ImageCurrentBetMultiplier[i].sizeDelta = ImageCurrentBetLandscapeParams[i].parameters[1];
        }
        chooseRuleScrollview.GetComponent<RectTransform>().sizeDelta = ChooseRuleLandscapeParameters.parameters[0];

        if (useCodeWheelScaling)
        {
            bonusWheelRectUI.localScale = Vector2.one;
        }

        CardsRoot3D.localPosition = new Vector3(-10.0f, -235.0f, 0.0f);
        CardsRoot3D.localScale = new Vector3(1.05f, 1.05f, 1.0f);

        CombosGridLayout.GetComponent<RectTransform>().localScale = Vector3.one;
        WinningHandGameObject.GetComponent<RectTransform>().localScale = Vector3.one;
        top2WinningHandTextParent.localScale = Vector3.one;
        payoutBonusTable.localScale = Vector3.one;

        ChooseRuleContent.anchoredPosition = new Vector2(0.0f, 100f);
        ChooseRuleContent.localScale = Vector3.one;

        CurrentRuleImage.rectTransform.anchoredPosition = CurrentRuleImagePositions.parameters[0];
        // Sets both anchors to the same point so the image is anchored to a point and not
        // stretched.
        CurrentRuleImage.rectTransform.anchorMax = CurrentRuleImage.rectTransform.anchorMin = CurrentRuleImagePositions.parameters[2];
        GameModeLogo.anchoredPosition = new Vector2(GameModeLogo.anchoredPosition.x, -29);
        _uiControllerAdditionComp.UpdateMainButtonsInMenu(chooseRuleScrollview.gameObject.activeSelf);
        _uiControllerAdditionComp.UpdateMainButtonsPositions();
    }

    /// <summary>
    /// Portrait version of the layout pass. Several scales here follow the screen aspect ratio
    /// instead of coming from the inspector.
    /// </summary>
    private void UpdateElementsForPortraitMode()
    {
        CardsPanelRect.sizeDelta = CardsPanelRectPortraitParameters.parameters[0];
        CombosGridLayout.cellSize = CombosGridPortraitParameters.parameters[0];
        CombosGridLayout.padding = new RectOffset((int)CombosGridPortraitParameters.parameters[1].x, 0, (int)CombosGridPortraitParameters.parameters[1].y, 0);
        RectTransform combosRectTransform = CombosGridLayout.GetComponent<RectTransform>();
        combosRectTransform.sizeDelta = CombosGridPortraitParameters.parameters[2];
        combosRectTransform.anchoredPosition = CombosGridPortraitParameters.parameters[3];
        for (int i = 0; i < ImageCurrentBetMultiplier.Length; i++)
        {
            ImageCurrentBetMultiplier[i].anchoredPosition = ImageCurrentBetPortraitParams[i].parameters[0];
            ImageCurrentBetMultiplier[i].sizeDelta = ImageCurrentBetPortraitParams[i].parameters[1];
        }
        chooseRuleScrollview.GetComponent<RectTransform>().sizeDelta = ChooseRulePortraitParameters.parameters[0];

        if (useCodeWheelScaling)
        {
            bonusWheelRectUI.localScale = portraitWheelScaleVector;
        }

        CardsRoot3D.localPosition = new Vector3(0.0f, -235.0f, 0.0f);
        // Width divided by height, so portrait screens give values below one. For example,
        // 1080x1920 gives 0.5625.
        float aspect = DeviceChange.resolution.x / DeviceChange.resolution.y;
        // The card scale is clamped to 0.5 through 0.6. A 1080x1920 screen keeps 0.5625, and a
        // taller 1080x2340 screen (about 0.46) is raised to 0.5.
        CardsRoot3D.localScale = new Vector3(Mathf.Clamp(aspect, 0.5f, 0.6f), Mathf.Clamp(aspect, 0.5f, 0.6f), 1.0f);
        Debug.Log(aspect);
        // Only aspects from 0.56 to 0.6 shrink the combo grid to 0.9, which covers 16:9 at 0.5625.
        // Taller screens keep a scale of one.
        if (aspect >= 0.56f && aspect <= 0.6f)
        {
            CombosGridLayout.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1.0f);
        }
        else
        {
            CombosGridLayout.GetComponent<RectTransform>().localScale = Vector3.one;
        }
        // Offsets on the aspect ratio: at 0.5625 the winning hand scales to 0.7025, the two-line
        // text to 0.6325, and the payout bar to 0.5625.
        WinningHandGameObject.GetComponent<RectTransform>().localScale = new Vector3(aspect + 0.14f, aspect + 0.14f, 1.0f);
        top2WinningHandTextParent.localScale = new Vector3(aspect + 0.07f, aspect + 0.07f, 1.0f);
        payoutBonusTable.localScale = new Vector3(aspect + 0.0f, aspect + 0.0f, 1.0f);

        ChooseRuleContent.anchoredPosition = new Vector2(0.0f, 0f);
        ChooseRuleContent.localScale = new Vector3(aspect + 0.0f, aspect + 0.0f, 1.0f);

        CurrentRuleImage.rectTransform.anchoredPosition = CurrentRuleImagePositions.parameters[1];
        CurrentRuleImage.rectTransform.anchorMax = CurrentRuleImage.rectTransform.anchorMin = CurrentRuleImagePositions.parameters[3];
        GameModeLogo.anchoredPosition = new Vector2(GameModeLogo.anchoredPosition.x, -100);
        _uiControllerAdditionComp.UpdateMainButtonsInMenu(chooseRuleScrollview.gameObject.activeSelf);
        _uiControllerAdditionComp.UpdateMainButtonsPositions();
    }

    #region Button events
    /// <summary>
    /// Each bet and deal handler plays the click sound, closes an open drop-down through
    /// CheckForDropDown, then raises its event.
    /// </summary>
    public void Button_Click_IncreaseBet()
    {
        VideoPokerSoundController.Instance.PlaySound("default_button_select");
        CheckForDropDown();
        Debug.Log("Button_Click_IncreaseBet");
        Button_Click_IncreaseBet_Event();
    }

    public void Button_Click_DecraseBet()
    {
        VideoPokerSoundController.Instance.PlaySound("default_button_select");
        CheckForDropDown();
        Debug.Log("Button_Click_DecraseBet");
        Button_Click_DecraseBet_Event();
    }

    /// <summary>
    /// Unlike its neighbours, this handler does not call CheckForDropDown.
    /// </summary>
    public void Button_Click_MaximizeBet()
    {
        VideoPokerSoundController.Instance.PlaySound("default_button_select");
        Debug.Log("Button_Click_MaximizeBet");
        Button_Click_MaximizeBet_Event();
    }

    public void Button_Click_Deal()
    {
        VideoPokerSoundController.Instance.PlaySound("default_button_select");
        CheckForDropDown();
        Debug.Log("Button_Click_Deal");
        Button_Click_Deal_Event();
    }

    /// <summary>
    /// Hides the rule menu first and then raises the rule event with the chosen index. Passing
    /// ignorestate true means a hand in progress never triggers the quit prompt on this path.
    /// </summary>
    public void Button_Press_Rule(int rule)
    {
        VideoPokerSoundController.Instance.PlaySound("default_button_select");
        CheckForDropDown();
        Debug.Log("Rule ID to pass to RuleContoller ---> " + rule.ToString());
        ShowChooseRulePanel(false, false, true, VideoPokerController.GameState.WAITINGFORDEAL);
        Button_Click_Rule_Event(rule);
    }

    public void Button_Click_OutofChips()
    {
        // The chip store opens on every press, before the subscriber decides whether the bust
        // screen can close.
        PersistentObjects.Instance.GetIAPDialog().OpenChipstore();
        VideoPokerSoundController.Instance.PlaySound("default_button_select");
        CheckForDropDown();
        Debug.Log("Button_Click_OutofChips");
        {
            // Only a true result hides the out-of-chips screen, lobby button and bonus wheel.
            // ShowBustScreen gets interactWithHud false here, so no HUD fade coroutine starts.
            if (Button_Click_OutOfChips_Event())
            {
                OutOfChipsScreen.gameObject.SetActive(false);
                ShowLobbyButton(false);
                BonusWheel.SetActive(false);
                ShowBustScreen(false, false);
            }
        }
    }

    public void Button_Click_Leaderboard()
    {
        BonusWheel.SetActive(false);
    }

    public void Button_Click_TestHiLoGame()
    {
        VideoPokerSoundController.Instance.PlaySound("default_button_select");
        CheckForDropDown();
        Button_Click_TestHiLoGame_Event(true);
    }

    public void Button_Click_EndHiLoGame()
    {
        VideoPokerSoundController.Instance.PlaySound("default_button_select");
        CheckForDropDown();
        Button_Click_TestHiLoGame_Event(false);
    }

    /// <summary>
    /// Returns a new click event that has no listeners, so invoking it does nothing until a caller
    /// adds one.
    /// </summary>
    public Button.ButtonClickedEvent Button_Hold_Card()
    {
        Button.ButtonClickedEvent cardEvent = new Button.ButtonClickedEvent();
        cardEvent.RemoveAllListeners();
        Debug.Log("Hold");
        return cardEvent;
    }
    #endregion

    /// <summary>
    /// Copies the references into a fresh array, so later changes to the caller's array do not
    /// change which buttons this class enables.
    /// </summary>
    public void SetButtonCards(Button[] cardButtons)
    {
        ButtonCurrentCards = new Button[cardButtons.Length];
        for (int i = 0; i < cardButtons.Length; i++)
        {
            ButtonCurrentCards[i] = cardButtons[i];
        }
    }

    /// <summary>
    /// Equality through CompareTo; if no name matches, the current sprite stays as it was.
    /// </summary>
    public void UpdateRuleVariant(string text)
    {
        for (int i = 0; i < CurrentRuleImages.Length; i++)
        {
            if (CurrentRuleImages[i].name.CompareTo(text) == 0)
            {
                CurrentRuleImage.sprite = CurrentRuleImages[i].image;
                break;
            }
        }
    }

    /// <summary>
    /// Formats with thousands grouping, so 12500 shows as "12,500" with the current culture's
    /// separator. When no Text is assigned, the HUD component shows the bet instead.
    /// </summary>
    public void UpdateBetAmount(Int32 amount)
    {
        if (CurrentBetAmount != null)
        {
            CurrentBetAmount.text = amount.ToString("#,##0");
        }
        else
        {
            _uiControllerAdditionComp.UpdateBetAmount(amount);
        }
    }

    /// <summary>
    /// Rebuilds the combo rows for a rule. Entry 0 stays as the template and every other old row is
    /// destroyed, so the rule must have at least one combo type to fill slot 0. Clones are parented
    /// under the grid with zeroed local position and unit scale, then each row gets its text from
    /// the combo type and the base wagers.
    /// </summary>
    public void SetupComboTexts(RulesData rule)
    {
        //spawn here the combo pool
        for (int i = 1; i < LabelComboRef.Length; i++)
        {
            if (LabelComboRef[i] != null)
                Destroy(LabelComboRef[i].gameObject);
        }
        LabelComboView comboRef = LabelComboRef[0];
        LabelComboRef = new LabelComboView[rule.ComboTypes.Length];
        LabelComboRef[0] = comboRef;
        for (int i = 1; i < LabelComboRef.Length; i++)
        {
            LabelComboRef[i] = Instantiate<LabelComboView>(comboRef);
            LabelComboRef[i].gameObject.SetActive(false);
            LabelComboRef[i].transform.SetParent(CombosGridLayout.transform);
            LabelComboRef[i].transform.localPosition = Vector3.zero;
            LabelComboRef[i].transform.localScale = Vector3.one;
        }
        for (int i = 0; i < rule.ComboTypes.Length; i++)
        {
            LabelComboRef[i].gameObject.SetActive(true);
            LabelComboView combo = LabelComboRef[i];
            combo.gameObject.SetActive(true);
            //Combo Type provides the Hand Score for it
            combo.FillText(rule.ComboTypes[i], rule.BaseWagers);
        }
    }

    /// <summary>
    /// Hides the previously shown multiplier image before showing the new one, so exactly one stays
    /// visible. The value must be a valid index into ImageCurrentBetMultiplier.
    /// </summary>
    public void SetupCurrentMultiplier(int value)
    {
        //spawn current value image
        ImageCurrentBetMultiplier[currActiveElement].gameObject.SetActive(false);
        currActiveElement = value;
        ImageCurrentBetMultiplier[value].gameObject.SetActive(true);
    }

    /// <summary>
    /// Colours one payout cell and remembers it, so only the most recent cell can be restored by
    /// ResetLastCombo.
    /// </summary>
    public void ColorTheResultCombo(int row, int column)
    {
        //this will light up the gridcell
        LabelComboRef[row].LineUpComboPayout(column, ColorForCombo);
        lastRow = row;
        lastColumn = column;
    }

    public void ResetLastCombo()
    {
        // Guards only the row. After a rule change shrinks LabelComboRef, an old row outside the
        // new range is skipped.
        if (lastRow >= 0 && lastRow < LabelComboRef.Length)
            LabelComboRef[lastRow].LineUpComboPayout(lastColumn, DefaultColorForCombo);
    }

    /// <summary>
    /// Falls back to the HUD component when no balance label is assigned. Virtual so subclasses can
    /// route the text elsewhere.
    /// </summary>
    public virtual void SetBalanceString(string text)
    {
        if (CurrentBalanceLabel != null)
        {
            CurrentBalanceLabel.text = text;
        }
        else
        {
            _uiControllerAdditionComp.SetBalanceString(text);
        }
    }

    private void SetDealButtonText(string text, bool interactable)
    {
        ButtonDeal.interactable = interactable;
        // An empty text keeps the current label and only changes whether the button can be
        // clicked, as the WAITINGFORCARDS state uses.
        if (text != string.Empty)
        {
            if (ButtonDealText != null)
            {
                ButtonDealText.text = text;
            }
            else
            {
                _uiControllerAdditionComp.SetDealButtonText(text);
            }
        }
    }

    /// <summary>
    /// Forwards the HUD's bonus and payout callbacks, subscribed in OnEnable, to this class's own
    /// events, which have to be assigned.
    /// </summary>
    void SetNewBonusAmount()
    {
        BonusWinCallback();
    }

    void SetPayoutAmount()
    {
        PayoutWinCallback();
    }

    /// <summary>
    /// Any held card turns the button into DRAW; zero held cards shows DEAL. Both leave it
    /// clickable.
    /// </summary>
    public void UpdateDealButtonText(Int32 heldCards)
    {
        if (heldCards > 0)
        {
            SetDealButtonText("DRAW", true);
        }
        else
        {
            SetDealButtonText("DEAL", true);
        }
    }

    public void SetupHowToPlayText(string text)
    {
        _uiControllerAdditionComp.SetHowToPlayText(text);
    }

    /// <summary>
    /// Subscribed to the HUD save callback in OnEnable and passes the request on to SaveSettings,
    /// which must be assigned.
    /// </summary>
    public void SetSettings()
    {
        SaveSettings();
    }

    /// <summary>
    /// /////////////////////////
    /// the hilo function delicious ^_^
    /// </summary>
    #region HiLo
    public void UpdateHiLo_WinAmount(Int32 amount, Int32 extra = 0, HiLoModeController.HILOMode mode = HiLoModeController.HILOMode.HIGHLOW, HiLoModeController.HILOState state = HiLoModeController.HILOState.FINISHDEALWiN)
    {
        // HIGHLOW mode and every other mode have separate tables of what each Hi-Lo state shows. A
        // state with no case in a table leaves the UI unchanged.
        if (mode == HiLoModeController.HILOMode.HIGHLOW)
        {
            switch (state)
            {
                case HiLoModeController.HILOState.WAITINGFORINPUT:
                    _uiControllerAdditionComp.EnableHiLoTexts(false);
                    SetWinningHandInfoExtra(string.Empty, false, Color.white);
                    break;
                case HiLoModeController.HILOState.WAITINGFORCARDS:
                    break;
                case HiLoModeController.HILOState.FINISHDEALWiN:
                    _uiControllerAdditionComp.HiLo_CurrentButtonText.SetActive(true);
                    _uiControllerAdditionComp.HiLo_CurrentButtonTextMesh.text = "CASH OUT";
                    // Only an extra value of -5 adds the green WINNER banner; other values just
                    // show CASH OUT.
                    if (extra == -5)//WE MADE IN!!!
                    {
                        SetWinningHandInfoExtra("WINNER!", true, Color.green);
                    }
                    break;
                case HiLoModeController.HILOState.FINISHDEALLOST:
                    _uiControllerAdditionComp.HiLo_CurrentButtonText.SetActive(true);
                    _uiControllerAdditionComp.HiLo_CurrentButtonTextMesh.text = "BACK";
                    SetWinningHandInfoExtra("BUST", true, _uiControllerAdditionComp.HiLo_LoseColor);
                    break;
                case HiLoModeController.HILOState.FINISHDEALPUSH:
                    _uiControllerAdditionComp.HiLo_CurrentButtonText.SetActive(true);
                    break;
                case HiLoModeController.HILOState.FINISHIMMEDIATELY:
                    // Zeroes the HUD win amount with the -4 flag and hides the action button.
                    _uiControllerAdditionComp.SetHILOWinAmount(0, -4);
                    _uiControllerAdditionComp.HiLo_CurrentButtonText.SetActive(false);
                    break;
            }
        }
        else
        {
            switch (state)
            {
                case HiLoModeController.HILOState.WAITINGFORINPUT:
                    _uiControllerAdditionComp.EnableHiLoTexts(false);
                    SetWinningHandInfoExtra(string.Empty, false, Color.white);
                    break;
                case HiLoModeController.HILOState.FINISHDEALWiN:
                    string msg = "WINNER!";
                    // An extra value of 5 adds " !!" to the message, giving "WINNER! !!".
                    if (extra == 5)
                    {
                        msg += " !!";
                    }
                    SetWinningHandInfoExtra(msg, true, Color.green);
                    _uiControllerAdditionComp.HiLo_CurrentButtonText.SetActive(true);
                    _uiControllerAdditionComp.HiLo_CurrentButtonTextMesh.text = "CASH OUT";
                    break;
                case HiLoModeController.HILOState.FINISHDEALLOST:
                    SetWinningHandInfoExtra("BUST", true, _uiControllerAdditionComp.HiLo_LoseColor);
                    _uiControllerAdditionComp.HiLo_CurrentButtonText.SetActive(true);
                    _uiControllerAdditionComp.HiLo_CurrentButtonTextMesh.text = "BACK";
                    break;
                case HiLoModeController.HILOState.FINISHIMMEDIATELY:
                    _uiControllerAdditionComp.HiLo_CurrentButtonText.SetActive(false);
                    break;
                case HiLoModeController.HILOState.FINISHDEALPUSH:
                    string tmpString = "PUSH = ";
                    // Removes the last two characters of "PUSH = ", so the banner reads "PUSH "
                    // with a trailing space.
                    string result = tmpString.Remove(tmpString.Length - 2, 2);
                    SetWinningHandInfoExtra(result, true, Color.white);
                    _uiControllerAdditionComp.HiLo_CurrentButtonText.SetActive(true);
                    break;
            }
        }
    }
    /// <summary>
    /// This method and the Hi-Lo ones that follow are thin forwards to the HUD component, which
    /// holds the winning amount, payout stars and description logic.
    /// </summary>
    public void UpdateWinningAmountPos(Int32 state)
    {
        _uiControllerAdditionComp.PositionWinningAmount(state);
    }

    public void ScaleWinningAmount(Int32 scale)
    {
        _uiControllerAdditionComp.ScaleWinningAmount(scale);
    }

    public void PayoutWinningAmount()
    {
        _uiControllerAdditionComp.PayoutWinnings();
    }

    public void PayoutWinningAmountFromDeal()
    {
        _uiControllerAdditionComp.PayoutWinningFromDeal();
    }
    public void SetupBonusPayoutElements(int indexOfActiveStar)
    {
        _uiControllerAdditionComp.SetupBonusPayoutElements(indexOfActiveStar);
    }

    public void ResetBonusStars(int amount, int[] multipliers, bool forced = false)
    {
        _uiControllerAdditionComp.ResetPayoutElements(amount, multipliers, forced);
    }

    /// <summary>
    /// used for Bonus HiLo
    /// </summary>
    /// <param name="index"></param>
    public void SetupCurrentElement(int index)
    {
        _uiControllerAdditionComp.SetupCurrentPayoutElement(index);
    }

    public void SetHiLoDescriptionText(HiLoModeController.HILOMode mode)
    {
        _uiControllerAdditionComp.SetHiLoDescription(mode);
    }
    #endregion

    /// <summary>
    /// Calls the HUD's drop-down handler only while the drop-down is active, so handlers that run
    /// with the menu closed leave it as it is.
    /// </summary>
    protected void CheckForDropDown()
    {
        if (_uiControllerAdditionComp._dropDownMenu.gameObject.activeSelf)
        {
            _uiControllerAdditionComp.HUD_ShowHideDropDown();
        }
    }

    /// <summary>
    /// Touches every stored card button through EnableCardButton; an index past the array end
    /// throws.
    /// </summary>
    public void EnableAllButtonsCards(bool enabled)
    {
        for (int i = 0; i < ButtonCurrentCards.Length; i++)
        {
            EnableCardButton(i, enabled);
        }
    }

    public void EnableCardButton(int index, bool enabled)
    {
        ButtonCurrentCards[index].interactable = enabled;
    }

    /// <summary>
    /// Writes the text into the entry for the current variant. When disabling, the object is hidden
    /// and its old text is left in place.
    /// </summary>
    public void SetWinningHandInfo(string text, bool enable)
    {
        WinningHandGameObject.SetActive(enable);
        if (enable)
            WinningHandText[GameCoreData.currentVariantIndex].text = text;
    }
    /// <summary>
    /// Two-line winning texts and their shared parent, cached in Start; SetWinningHandInfoTop2
    /// writes the same string to every one of them.
    /// </summary>
    TextMeshProUGUI[] top2WinningHandText;
    Transform top2WinningHandTextParent;
    public void SetWinningHandInfoTop2(string text, bool enable)
    {
        top2WinningHandTextParent.gameObject.SetActive(enable);
        if (enable)
            for (int i = 0; i < top2WinningHandText.Length; i++)
                top2WinningHandText[i].text = text;
    }
    /// <summary>
    /// specialized winning called when GreenBrown in Variants....or BseSixes GreenMags...so on uses the last element in textarray
    /// and sets text and color  so deal chips can be fixed for the end of dealWins as well
    /// </summary>
    public void SetWinningHandInfoExtra(string text, bool enable, Color c)
    {
        // Swaps the current variant's text for the shared last slot. Showing the slot hides the
        // variant text and the two-line group, and hiding it brings the variant text back.
        WinningHandGameObject.SetActive(enable);
        WinningHandText[GameCoreData.currentVariantIndex].gameObject.SetActive(!enable);
        WinningHandText[WinningHandText.Length - 1].gameObject.SetActive(enable);
        if (enable)
        {
            WinningHandText[WinningHandText.Length - 1].text = text;
            WinningHandText[WinningHandText.Length - 1].color = c;
            if (top2WinningHandTextParent.gameObject.activeSelf)
                top2WinningHandTextParent.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Hi-Lo payout bar cached in Start and scaled by the layout methods.
    /// </summary>
    RectTransform payoutBonusTable;
    public void InitWinningHands()
    {
        // Assumes at least five winning-hand texts. It hides the first five, then shows the one
        // for the current variant.
        for (int i = 0; i < 5; ++i)
            WinningHandText[i].gameObject.SetActive(false);
        WinningHandText[GameCoreData.currentVariantIndex].gameObject.SetActive(true);
    }

    public void ChangeDealButtonState(VideoPokerController.GameState state)
    {
        // The first switch sets the label and whether the button can be clicked. States with no
        // case leave both unchanged.
        switch (state)
        {
            case VideoPokerController.GameState.WAITINGFORDEAL:
                SetDealButtonText("DEAL", true);
                break;
            case VideoPokerController.GameState.FIRSTDEAL:
            case VideoPokerController.GameState.SECONDDEAL:
                SetDealButtonText("DRAW", true);
                break;
            case VideoPokerController.GameState.WAITINGFORCARDS:
                SetDealButtonText(string.Empty, false);
                break;
            case VideoPokerController.GameState.FINISHDEAL:
                SetDealButtonText("DEAL", true);
                break;
        }
        // The second switch lets the back button work only between hands, WAITINGFORDEAL and
        // FINISHDEAL, and locks it while cards are dealt or drawn.
        switch (state)
        {
            case VideoPokerController.GameState.WAITINGFORDEAL:
            case VideoPokerController.GameState.FINISHDEAL:
                ButtonBack.interactable = true;
                break;
            case VideoPokerController.GameState.WAITINGFORCARDS:
            case VideoPokerController.GameState.FIRSTDEAL:
            case VideoPokerController.GameState.SECONDDEAL:
                ButtonBack.interactable = false;
                break;
        }
    }

    public void ChangeBetText(Boolean warning)
    {
        // Red marks a warning and white is the normal colour, applied through the HUD component.
        _uiControllerAdditionComp.UpdateBetAmountTextColor((warning) ? Color.red : Color.white);

    }

    public void ChangeBetButtonsState(VideoPokerController.GameState state)
    {
        // Bets can change only between hands. At other times the group ignores clicks and raycasts
        // and dims to 75% opacity.
        Boolean allowedClick = (state == VideoPokerController.GameState.WAITINGFORDEAL || state == VideoPokerController.GameState.FINISHDEAL);
        BetAmountCanvasGroup.interactable = allowedClick;
        BetAmountCanvasGroup.blocksRaycasts = allowedClick;
        BetAmountCanvasGroup.alpha = (allowedClick) ? 1.0f : 0.75f;
    }

    public void ShowChooseRulePanel(bool show)
    {
        ShowChooseRulePanel(show, false, true, VideoPokerController.GameState.WAITINGFORDEAL);
    }
    /// <summary>
    /// Asks the game for its state and passes ignorestate false, so opening the menu during
    /// FIRSTDEAL shows the quit prompt instead.
    /// </summary>
    public void ShowChooseRulePanelExtended()
    {
        VideoPokerController.GameState state;
        OnGetStateEvent(out state);
        ShowChooseRulePanel(true, false, false, state);
    }

    /// <summary>
    /// Shows or hides the rule menu and switches the table to match. When it opens mid-session it
    /// closes the quit dialog, fades the Hi-Lo buttons and ends any Hi-Lo round at once. The panel
    /// is shown or hidden by alpha and raycast blocking while its object stays active, and the 3D
    /// cards and rule image take the opposite visibility.
    /// </summary>
    public void ShowChooseRulePanel(bool show, bool fromStart, bool ignorestate = true, VideoPokerController.GameState state = VideoPokerController.GameState.WAITINGFORDEAL)
    {
        GameModeLogo.gameObject.SetActive(show);
        if (show && !fromStart)
        {
            // A hand in its first deal does not open the menu; it shows the quit prompt and
            // returns before any other panel changes.
            if (!ignorestate && state == VideoPokerController.GameState.FIRSTDEAL)
            {
                GameModeLogo.gameObject.SetActive(false);
                ShowQuitDialog(true);
                return;
            }
            CheckForDropDown();
            if (QuitDialogRectTransform.gameObject.activeSelf)
            {
                ShowQuitDialog(false);
            }
            else
            {
                QuitDialogRectTransform.gameObject.SetActive(false);
            }
            ShowHILOMainElements(false);

            // Passes false and the FINISHIMMEDIATELY state, so the subscriber ends the Hi-Lo round
            // immediately.
            Button_Click_TestHiLoGame_Event(false, HiLoModeController.HILOState.FINISHIMMEDIATELY);
        }
        ShowBustScreen(false, false);
        // Fades over half a second, with the last argument set to ignore time scale so the fade
        // runs while the game is paused.
        ChooseRulePanel.CrossFadeAlpha((show == false) ? 0.0f : 1.0f, 0.5f, true);
        ChooseRulePanel.raycastTarget = show;
        ChooseRulePanel.transform.GetChild(0).gameObject.SetActive(show);
        if (ChooseRulePanel.gameObject.activeSelf == false)
        {
            ChooseRulePanel.gameObject.SetActive(true);
        }
        SetWinningHandInfo(string.Empty, false);
        CardsRoot3D.gameObject.SetActive(!show);
        FadeOUTHUD(show);

        _uiControllerAdditionComp.ShowMainMenuButtons(show);
        CurrentRuleImage.CrossFadeAlpha((show == false) ? 1.0f : 0.0f, 0.5f, true);
        if (GameToLobbyCallback != null)
            GameToLobbyCallback();
    }

    public void ShowQuitDialog(bool show)
    {
        // The end action flips the dialog's active flag when the HUD animation finishes, so the
        // result depends on the dialog's state at that time and not on show.
        TMPro.FastAction onEnd = new TMPro.FastAction();
        onEnd.Add(() =>
            {
                QuitDialogRectTransform.gameObject.SetActive(!QuitDialogRectTransform.gameObject.activeSelf);
            });
        _uiControllerAdditionComp.AnimateScreenDefault(QuitDialogRectTransform, show, onEnd);
        CheckForDropDown();
    }

    /// <summary>
    /// USED TO SHOW LOADING DIALOG THINGY 
    /// </summary>
    /// <param name="show"></param>
    public void ShowLoadingDialog(Int32 show)
    {
        // Only a value of -1 shows the loading dialog; any other value hides it.
        LoadingDialogRectTransform.gameObject.SetActive(show == -1);
    }

    TextMeshProUGUI bustOutMsg;
    TextMeshProUGUI bustOutBtnText;
    /// <summary>
    /// this is being used for our out of chips scenario.....
    /// </summary>
    /// <param name="show"></param>
    /// <param name="interactWithHud"></param>
    /// <param name="bustOutTimes"></param>
    public void ShowBustScreen(bool show, bool interactWithHud = true, Int32 bustOutTimes = 0)
    {
        // Always clears the winning-hand banner. HUD elements fade through the coroutine only when
        // interactWithHud is true.
        OutOfChipsScreen.gameObject.SetActive(show);

        SetWinningHandInfo(string.Empty, false);
        if (interactWithHud)
        {
            StartCoroutine(showElementsWhileBusted(show));
        }
        if (show)
        {
            // Both branches set the same two texts, so bustOutTimes does not change what is shown.
            if (bustOutTimes > 0)
            {
                bustOutBtnText.text = "FREE CHIPS";
                bustOutMsg.text = "OUT OF CHIPS";
            }
            else
            {
                bustOutBtnText.text = "FREE CHIPS";
                bustOutMsg.text = "OUT OF CHIPS";
            }
        }
    }
    /// <summary>
    /// Hiding restores the top menu buttons, waits fifty fixed steps (one second at Unity's default
    /// 0.02 s step), then fades the deal buttons back and shows the cards. Showing hides the cards
    /// at once and fades the HUD after a third of a second. Both waits use scaled time.
    /// </summary>
    protected IEnumerator showElementsWhileBusted(bool show)
    {
        if (!show)
        {
            _uiControllerAdditionComp.UpdateMainButtonsInMenuTop(!show);
            yield return new WaitForSeconds(Time.fixedDeltaTime * 50);
            FadeOUTHUD(show);
            CardsRoot3D.gameObject.SetActive(!show);
        }
        else
        {
            CardsRoot3D.gameObject.SetActive(!show);
            _uiControllerAdditionComp.UpdateMainButtonsInMenuTop(!show);
            yield return new WaitForSeconds(1.0f / 3.0f);
            FadeOUTHUD(show);
        }

    }

    public void FadeOUTHUD(bool show)
    {
        _uiControllerAdditionComp.FadeInOutDealButtons(show);

    }

    public void ShowVPMainElements(bool show)
    {
        // The winning-hand banner is hidden whether the elements are shown or hidden.
        CombosGridLayout.gameObject.SetActive(show);
        ImageCurrentBetMultiplier[currActiveElement].gameObject.SetActive(show);
        CurrentRuleImage.transform.parent.gameObject.SetActive(show);
        WinningHandGameObject.SetActive(false);
        ButtonDeal.gameObject.SetActive(show);
    }

    public void ShowHILOMainElements(bool show)
    {
        // The HUD takes the inverse flag, so false here fades the Hi-Lo buttons out.
        _uiControllerAdditionComp.FadeInOutHiLoButtons(!show);
    }

    public void ShowCashOut(bool show)
    {

        _uiControllerAdditionComp.HiLo_CurrentButtonText.gameObject.SetActive(show);
    }

    public void ShowDoubleOrNothing(bool show)
    {
        _uiControllerAdditionComp.ShowDoubleOrNothingButton(show);
    }

    public void ShowChipsFx()
    {
         // Plays the chip-collect sound and starts the HUD's coin particle effect together.
         VideoPokerSoundController.Instance.PlaySound("chipsCollecting");
        _uiControllerAdditionComp.coinsFlyFx.Play(1, 0);
    }

    public void HideRateUsScreen()
    {
        _uiControllerAdditionComp.HUD_RateUsScreenHide();
    }

    public void ShowRateUsScreen()
    {
        _uiControllerAdditionComp.HUD_RateUsButton();
    }

    public void ShowLobbyButton(bool show)
    {
        _uiControllerAdditionComp._dropDownButtonInGame.SetActive(show);
    }

    /// <summary>
    /// Named set of Vector2 values the layout methods read by fixed index; name is not read in this
    /// class.
    /// </summary>
    [Serializable]
    public class UIControlParameters
    {
        public string name;
        public Vector2[] parameters;
    }

    /// <summary>
    /// Pairs a name with a sprite, so UpdateRuleVariant can pick a rule image by its text.
    /// </summary>
    [Serializable]
    public class SpriteReferenceByName
    {
        public string name;
        public Sprite image;
    }
}
