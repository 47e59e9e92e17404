using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MonoBehaviour that drives the game HUD: balance and bet labels, the drop-down and main menu
/// buttons, the sliding help, settings, more-games and rate-us screens, the Hi/Lo labels, the bonus
/// stars and the payout animations. Most animation runs through Go tweens, and timed sequences run
/// as coroutines on this component.
/// </summary>
public class UIControllerWithNewHud : MonoBehaviour
{
    #region Serialized Fields

    /// <summary>
    /// Canvas groups that FadeInOutDealButtons and SetInteractableDealButtons fade and toggle
    /// together, element by element.
    /// </summary>
    public CanvasGroup[] ThisDealButtonsCanvas;

    [Header("User Interface References")]
    [SerializeField]
    protected TextMeshProUGUI _currentBalanceLabel_TMPro;

    [SerializeField] public RectTransform _mainMenuCanvas;

    [SerializeField] public RectTransform _dropDownMenu;

    [SerializeField] public GameObject _dropDownButtonInGame;

    [Header("Gameplay Elements")]
    [SerializeField]
    protected TextMeshProUGUI _currentBetMultiplier;

    [SerializeField]
    protected TextMeshProUGUI _buttonDealText;

    [Header("Screens References")]
    [SerializeField]
    protected RectTransform _settingsScreen;

    [SerializeField]
    protected RectTransform _howToPlayScreen;

    [SerializeField]
    protected RectTransform _moreGamesScreen;

    [SerializeField] protected RectTransform _rateUsScreen;

    [Header("--------- Hi/Lo minigame refs -----------")]
    [SerializeField]
    private GameObject HiLo_DoubleOrNothingButton;

    [Space]
    [SerializeField]
    private TextMeshProUGUI HiLo_WinLabelGO;

    [SerializeField]
    private TextMeshProUGUI HiLo_CurrentDoubleAmount;

    [SerializeField]
    private TextMeshProUGUI HiLo_LoseLabelGO;

    [Space]
    [SerializeField]
    private TextMeshProUGUI HiLo_DescLabel;

    [SerializeField]
    private TextMeshProUGUI HiLo_DescInfo;



    public GameObject HiLo_CurrentButtonText;

    public TextMeshProUGUI HiLo_CurrentButtonTextMesh;

    [Space]
    [SerializeField]
    private Color HiLo_DefaultColor;

    [SerializeField]
    public Color HiLo_LoseColor;

    public CanvasGroup ThisHiLoButtonsCanvas;

    [Header("--------- Hi/Lo bonus stars objects -----------")]
    [SerializeField]
    private RectTransform[] StarsRefs;

    /// <summary>
    /// Indexed by star position. ResetPayoutElements pairs entry i with multipliers[i], so the
    /// multipliers array must be at least this long.
    /// </summary>
    [SerializeField]
    private HighCardPayoutElementView[] HighCardPayoutElementView;

    [SerializeField]
    private TextMeshProUGUI StarsBonusText;

    [SerializeField]
    public ChipAnimationView coinsFlyFx;

    [Header("--------- Splash for mode -----------")]
    public Image[] Splashes;

    [Header("--------- HowToPlay refs -----------")]
    [SerializeField]
    private TextMeshProUGUI HowToPlayTextMesh;

    [SerializeField]
    private TextMeshProUGUI SubHeaderTextMesh;

    [SerializeField]
    private TextMeshProUGUI PageNumTextMesh;

    #endregion //Public Members

    #region PrivateMembers
    /// <summary>
    /// Total length of the star-bonus count-down in AnimatePayout. It is also split in half for the
    /// two waits on a button-press payout.
    /// </summary>
    [SerializeField]
    private float balanceFadeTime = 3f;

    /// <summary>
    /// Delay between count-down ticks. With 3 and 0.1, the count-down takes about 30 ticks of one
    /// thirtieth of the start value each.
    /// </summary>
    [SerializeField]
    private float balanceFadeStep = 0.1f;

    public float splashFadeOutTime = 1f;

    public float animationWindowTime = .15f;
    public float animationDropDownTime = .15f;

    [Obsolete]
    private DialogInterface settingsDialog;

    /// <summary>
    /// Image, Button and star arrays below are cached once in Awake, so every method that uses them
    /// depends on Awake having run.
    /// </summary>
    private Image image_DoubleOrNothing;

    /// <summary>
    /// Button on the double-or-nothing object. The payout and bonus sequences disable it while they
    /// play.
    /// </summary>
    private Button btnd;

    /// <summary>
    /// Button on the Hi/Lo current-button object (BACK / CASH OUT). It is locked and unlocked
    /// together with btnd.
    /// </summary>
    private Button btncb;

    /// <summary>
    /// Star outline images, one for each StarsRefs entry. Only activeStars is animated.
    /// </summary>
    private Image[] inactiveStars;

    private Image[] activeStars;

    private CanvasGroup _mainMenuCanvasGroup;

    private GameObject[] _mainMenuButtons;

    private GameObject[] _dropDownButtons;

    /// <summary>
    /// Full sizeDelta and anchoredPosition of the drop-down as authored. They are captured before
    /// the menu is hidden and serve as the open state in AnimateDropdownMenu.
    /// </summary>
    private Vector2 initWidth;
    private Vector2 initPos;
    #endregion //PrivateMembers

    #region Monobehavior Implementation

    private void Awake()
    {
        image_DoubleOrNothing   = HiLo_DoubleOrNothingButton.GetComponent<Image>();
        btnd                    = HiLo_DoubleOrNothingButton.GetComponent<Button>();
        btncb                   = HiLo_CurrentButtonText.GetComponent<Button>();
        inactiveStars           = new Image[5];
        activeStars             = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            inactiveStars[i]    = this.StarsRefs[i].GetComponent<Image>();
            activeStars[i]      = this.StarsRefs[i].GetChild(0).GetComponent<Image>();
        }

        // Main-menu children are cached by sibling order. The menu methods address indices 0 to 3
        // directly, so the canvas needs at least four children in that order.
        _mainMenuButtons        = new GameObject[_mainMenuCanvas.childCount];
        for (int i = 0; i < _mainMenuCanvas.childCount; i++)
        {
            this._mainMenuButtons[i] = _mainMenuCanvas.GetChild(i).gameObject;
        }

        _dropDownButtons        = new GameObject[_dropDownMenu.childCount];
        for (int i = 0; i < _dropDownMenu.childCount; i++)
        {
            this._dropDownButtons[i] = _dropDownMenu.GetChild(i).gameObject;
        }

        // Read before SetActive(false) below, while the layout still holds its authored values.
        initWidth = this._dropDownMenu.sizeDelta;
        initPos = this._dropDownMenu.anchoredPosition;

        _mainMenuCanvasGroup    = _mainMenuCanvas.GetComponent<CanvasGroup>();
        // Starting hidden makes the first HUD_ShowHideDropDown open the menu, because activeSelf
        // is false.
        _dropDownMenu.gameObject.SetActive(false);
    }

    // The rate-us prompt is this HUD's rate-us screen: the check starts with the game.
    private void Start()
    {
        RateUsController.Instance.rateUsScreen = _rateUsScreen.GetComponent<RateUsView>();
        RateUsController.Instance.openCallback = () => _rateUsScreen.gameObject.SetActive(true);
        RateUsController.Instance.closeCallback = () => _rateUsScreen.gameObject.SetActive(false);
        RateUsController.Instance.StartCheck();
    }

    /// <summary>
    /// The splash runs as a coroutine on this component, so deactivating this object stops it
    /// partway through.
    /// </summary>
    public void StartSplash(FastAction callback)
    {
        StartCoroutine(ShowSplash(callback));
    }
    #endregion //Monobehavior Implementation

    #region External HUD Interface Methods

    public void SetBalanceString(string text)
    {
        _currentBalanceLabel_TMPro.text = text;
    }

    /// <summary>
    /// Passing -1 hides the label, but the text is still written ("-1"). Other values are grouped:
    /// 12500 shows as "12,500".
    /// </summary>
    public void UpdateBetAmount(int amount)
    {
        _currentBetMultiplier.gameObject.SetActive(amount != -1);

        _currentBetMultiplier.text = amount.ToString("#,##0");
    }

    public void UpdateBetAmountTextColor(Color c)
    {
        _currentBetMultiplier.color = c;
    }

    public void SetDealButtonText(string text)
    {
        _buttonDealText.text = text;
    }

    /// <summary>
    /// The direction comes from the menu's active flag. The flag stays true through a closing tween
    /// until its completion, so a press during a close tween opens the menu again.
    /// </summary>
    public void HUD_ShowHideDropDown()
    {
        VideoPokerSoundController.Instance.PlaySound("lobby_button_select");
        AnimateDropdownMenu(!_dropDownMenu.gameObject.activeSelf);
    }

    /// <summary>
    /// With show true, the main-menu group fades to alpha 1 (FadeInOutObject false) and becomes
    /// interactable. With false, the alpha and interactable flag are left as they are. Buttons 0
    /// and 1 are always switched on, buttons 2 and 3 follow show and are then trimmed by
    /// orientation, and the in-game drop-down button is the opposite of show.
    /// </summary>
    public void ShowMainMenuButtons(bool show)
    {
        if (show)
        {
            FadeInOutObject(!show, _mainMenuCanvasGroup);
            _mainMenuCanvasGroup.interactable = show;
        }
        _mainMenuButtons[0].SetActive(true);
        _mainMenuButtons[1].SetActive(true);

        UpdateMainButtonsInMenu(show);
        UpdateMainButtonsPositions();
        _dropDownButtonInGame.SetActive(!show);
    }

    public void UpdateMainButtonsInMenu(bool show)
    {
        _mainMenuButtons[2].gameObject.SetActive(show);
        _mainMenuButtons[3].gameObject.SetActive(show);
    }

    /// <summary>
    /// Toggles the top row: buttons 0 and 1, the drop-down button and the balance label's parent
    /// object.
    /// </summary>
    public void UpdateMainButtonsInMenuTop(bool show)
    {
        _mainMenuButtons[0].gameObject.SetActive(show);
        _mainMenuButtons[1].gameObject.SetActive(show);
        _dropDownButtonInGame.SetActive(show);
        _currentBalanceLabel_TMPro.transform.parent.gameObject.SetActive(show);
    }

    /// <summary>
    /// Portrait hides button 2 and leaves button 3 as it is. Landscape, and every other orientation
    /// value, hides button 3 and leaves button 2. After ShowMainMenuButtons(true) in portrait, only
    /// button 3 of the pair remains on.
    /// </summary>
    public void UpdateMainButtonsPositions()
    {
        switch (DeviceChange.orientation)
        {
            case ScreenOrientation.Portrait:
            case ScreenOrientation.PortraitUpsideDown:
                _mainMenuButtons[2].gameObject.SetActive(false);
                _mainMenuButtons[3].gameObject.SetActive(_mainMenuButtons[3].gameObject.activeSelf);
                break;
            case ScreenOrientation.LandscapeLeft:
            case ScreenOrientation.LandscapeRight:
            default:
                _mainMenuButtons[2].gameObject.SetActive(_mainMenuButtons[2].gameObject.activeSelf);
                _mainMenuButtons[3].gameObject.SetActive(false);
                break;
        }
    }

    #region UIButtonsCallbacks

    /// <summary>
    /// Reports a pause event and toggles the drop-down, without the click sound the other buttons
    /// play.
    /// </summary>
    public void HUD_LobbyButton()
    {
        RateUsController.Instance.EventTriggered(RateUsData.RateEvent.PAUSE);
        AnimateDropdownMenu(!_dropDownMenu.gameObject.activeSelf);
    }

    /// <summary>
    /// Closes an open drop-down first. The callback only runs when AnimateScreenDefault hides the
    /// screen. The screen is active by then, so the toggle switches it off.
    /// </summary>
    public void HUD_HowToPlayButton()
    {
        RateUsController.Instance.EventTriggered(RateUsData.RateEvent.PAUSE);
        VideoPokerSoundController.Instance.PlaySound("lobby_button_select");
        if(_dropDownMenu.gameObject.activeSelf)
            HUD_ShowHideDropDown();
        FastAction callback = new FastAction();
        callback.Add(() => { _howToPlayScreen.gameObject.SetActive(!_howToPlayScreen.gameObject.activeSelf); });
        AnimateScreenDefault(_howToPlayScreen, !_howToPlayScreen.gameObject.activeSelf, callback);

        // Page 1 is set, and the label briefly reads "2/N". The call to page back then clamps 0 up
        // to 1 and rewrites the label as "1/N" along with the first-page subheader.
        HowToPlayTextMesh.pageToDisplay = 1;
        PageNumTextMesh.text            = (HowToPlayTextMesh.pageToDisplay + 1) + "/" + HowToPlayTextMesh.GetTextInfo(HowToPlayTextMesh.text).pageCount;
        Button_NextPrevPageHowToPlay_Click(false);
    }

    public void HUD_SettingsButton()
    {
        RateUsController.Instance.EventTriggered(RateUsData.RateEvent.PAUSE);
        VideoPokerSoundController.Instance.PlaySound("lobby_button_select");
        if (_dropDownMenu.gameObject.activeSelf)
            HUD_ShowHideDropDown();
        FastAction callback = new FastAction();
        callback.Add(() => { _settingsScreen.gameObject.SetActive(!_settingsScreen.gameObject.activeSelf); });
        AnimateScreenDefault(_settingsScreen, !_settingsScreen.gameObject.activeSelf, callback);
    }

    /// <summary>
    /// The settings callback is invoked before anything else, so it runs even though the screen is
    /// still shown at that point.
    /// </summary>
    public void HUD_SettingsHideButton()
    {
        SaveSettingsCallback.Invoke();
        RateUsController.Instance.EventTriggered(RateUsData.RateEvent.PAUSE);
        VideoPokerSoundController.Instance.PlaySound("lobby_button_select");
        FastAction callback = new FastAction();
        callback.Add(() => { _settingsScreen.gameObject.SetActive(false); });
        AnimateScreenDefault(_settingsScreen, false, callback);
    }

    public void HUD_HowToPlayHideButton()
    {
        VideoPokerSoundController.Instance.PlaySound("lobby_button_select");
        FastAction callback = new FastAction();
        callback.Add(() => { _howToPlayScreen.gameObject.SetActive(false); });
        AnimateScreenDefault(_howToPlayScreen, false, callback);
    }

    /// <summary>
    /// Toggles the whole main-menu canvas, with no animation or sound.
    /// </summary>
    public void HUD_LeaderboardButton()
    {
        _mainMenuCanvas.gameObject.SetActive(!_mainMenuCanvas.gameObject.activeSelf);
    }

    public void HUD_MoreGamesButton()
    {
        RateUsController.Instance.EventTriggered(RateUsData.RateEvent.PAUSE);
        VideoPokerSoundController.Instance.PlaySound("lobby_button_select");
        if (_dropDownMenu.gameObject.activeSelf)
            this.HUD_ShowHideDropDown();
        FastAction callback = new FastAction();
        callback.Add(() => { _moreGamesScreen.gameObject.SetActive(!_moreGamesScreen.gameObject.activeSelf); });
        AnimateScreenDefault(_moreGamesScreen, !_moreGamesScreen.gameObject.activeSelf, callback);
    }

    public void HUD_MoreGamesScreenHide()
    {
        VideoPokerSoundController.Instance.PlaySound("lobby_button_select");
        FastAction callback = new FastAction();
        callback.Add(() => { _moreGamesScreen.gameObject.SetActive(false); });
        AnimateScreenDefault(_moreGamesScreen, false, callback);
    }

    /// <summary>
    /// Opens the URL held by RateUsController in the platform browser, with no screen animation.
    /// </summary>
    public void HUD_RateUsButton()
    {
        if (_dropDownMenu.gameObject.activeSelf)
            this.HUD_ShowHideDropDown();
        VideoPokerSoundController.Instance.PlaySound("lobby_button_select");
        FastAction callback = new FastAction();
        callback.Add(() => { _rateUsScreen.gameObject.SetActive(!_rateUsScreen.gameObject.activeSelf); });
        Application.OpenURL(RateUsController.Instance.RateUsURL);
    }

    public void HUD_RateUsScreenHide()
    {
        VideoPokerSoundController.Instance.PlaySound("lobby_button_select");
        FastAction callback = new FastAction();
        callback.Add(() => { _rateUsScreen.gameObject.SetActive(false); });
        AnimateScreenDefault(_rateUsScreen, false, callback);
    }

    #endregion //UIButtonsCallbacks

    /// <summary>
    /// Index 1 is the portrait splash and index 0 is used for every other orientation. The image is
    /// shown at full alpha at once, and the callback runs after 0.01 s, so its work happens while
    /// the splash covers the screen. The fade-out then takes splashFadeOutTime and ignores the time
    /// scale.
    /// </summary>
    public IEnumerator ShowSplash(FastAction callback)
    {
        Image targetImage;
        if (DeviceChange.orientation == ScreenOrientation.Portrait || DeviceChange.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            targetImage = this.Splashes[1];
        }
        else
        {
            targetImage = this.Splashes[0];
        }
        targetImage.gameObject.SetActive(true);
        targetImage.CrossFadeAlpha(1f, 0.0f, true);
        yield return new WaitForSeconds(.01f);
        callback.Call();
        yield return new WaitForSeconds(.01f);
        targetImage.CrossFadeAlpha(0f, this.splashFadeOutTime, true);
    }

    /// <summary>
    /// Hiding clears the image color and disables the button as well as deactivating the object.
    /// Showing restores white and interactability.
    /// </summary>
    public void ShowDoubleOrNothingButton(bool show)
    {
        HiLo_DoubleOrNothingButton.SetActive(show);
        this.image_DoubleOrNothing.color = show ? Color.white : Color.clear;
        this.btnd.interactable = show;
    }



    /// <summary>
    /// The double-or-nothing button is always hidden first. true tweens the groups to alpha 0 and
    /// disables input. false tweens to alpha 1 and enables input. The input change takes effect at
    /// once, while the fade takes a third of a second.
    /// </summary>
    public void FadeInOutDealButtons(bool fadeIn)
    {
        this.ShowDoubleOrNothingButton(false);
        for (int i = 0; i < ThisDealButtonsCanvas.Length; i++)
        {
            this.FadeInOutObject(fadeIn, ThisDealButtonsCanvas[i]);
        }
        this.SetInteractableDealButtons(!fadeIn);
    }



    public void SetInteractableDealButtons(bool istrue)
    {
        for (int i = 0; i < this.ThisDealButtonsCanvas.Length; i++)
        {
            this.SetInteractableObject(istrue, this.ThisDealButtonsCanvas[i]);
        }
    }

    /// <summary>
    /// Same pairing for the single Hi/Lo group: fading to alpha 0 also disables its input.
    /// </summary>
    public void FadeInOutHiLoButtons(bool fadeIn)
    {
        this.FadeInOutObject(fadeIn, this.ThisHiLoButtonsCanvas);
        this.SetInteractableHiLoButtons(!fadeIn);
    }

    public void SetInteractableHiLoButtons(bool istrue)
    {
        this.SetInteractableObject(istrue, this.ThisHiLoButtonsCanvas);
    }

    #region HILO_UI

    public void SetHILOWinAmount(int amount, int extraIntVar = 0)
    {
        //-1 = zero state / losing
        //0 = no extra double or nothing action
        //extraIntVar > 0 logs the next amount on the next guess in the high/low mode

        if (amount == -1)
        {
            // Losing state: BACK is shown, both amount labels are cleared, the lose label is
            // shown, and all five stars retract. Star 4 starts after 0.15 s and star 0 after 0.75
            // s (0.15 × (5 − i)).
            this.ChangeText(this.HiLo_CurrentButtonTextMesh, "BACK", Color.white);
            this.HiLo_CurrentButtonText.SetActive(true);
            this.ChangeText(this.HiLo_WinLabelGO, string.Empty, this.HiLo_DefaultColor);
            this.ChangeText(this.HiLo_CurrentDoubleAmount, string.Empty, this.HiLo_DefaultColor);
            this.HiLo_LoseLabelGO.gameObject.SetActive(true);
            for (int i = 4; i >= 0; i--)
            {
                this.AnimateStarDisappear(i, .15f * (5 - i));
            }
        }
        else
        {
            // Any amount other than -1 shows CASH OUT and hides the lose label. extraIntVar then
            // picks the texts.
            this.ChangeText(this.HiLo_CurrentButtonTextMesh, "CASH OUT", Color.white);
            this.HiLo_LoseLabelGO.gameObject.SetActive(false);
            this.HiLo_WinLabelGO.gameObject.SetActive(true);
            switch (extraIntVar)
            {
                // -1 and 0 both show "WIN = amount", and -2 shows "PUSH = amount". -3 only hides
                // the button and leaves both labels as they were.
                case -1:
                    this.ChangeText(this.HiLo_CurrentDoubleAmount, string.Empty, this.HiLo_DefaultColor);
                    this.HiLo_CurrentButtonText.SetActive(true);
                    this.ChangeText(this.HiLo_WinLabelGO, "WIN = " + LabelComboView.processNumber(amount), this.HiLo_DefaultColor);
                    break;
                case -2:
                    this.ChangeText(this.HiLo_CurrentDoubleAmount, string.Empty, this.HiLo_DefaultColor);
                    this.HiLo_CurrentButtonText.SetActive(true);
                    this.ChangeText(this.HiLo_WinLabelGO, "PUSH = " + LabelComboView.processNumber(amount), this.HiLo_DefaultColor);
                    break;
                case -3:
                    this.HiLo_CurrentButtonText.SetActive(false);
                    break;
                // Any other value, positive or below -3, hides the button. It then shows the next
                // target, for example amount 100 and extraIntVar 200 give "DOUBLE 100 to 200" as
                // formatted by processNumber. Case labels in a C# switch match regardless of their
                // order.
                default:
                    this.HiLo_CurrentButtonText.SetActive(false);
                    this.ChangeText(this.HiLo_WinLabelGO, string.Empty, this.HiLo_DefaultColor);
                    this.ChangeText(this.HiLo_CurrentDoubleAmount,
                                    "DOUBLE " + LabelComboView.processNumber(amount) + " to " + LabelComboView.processNumber(extraIntVar), this.HiLo_DefaultColor);
                    break;
                case 0:
                    this.HiLo_CurrentButtonText.SetActive(true);
                    this.ChangeText(this.HiLo_CurrentDoubleAmount, string.Empty, this.HiLo_DefaultColor);
                    this.ChangeText(this.HiLo_WinLabelGO, "WIN = " + LabelComboView.processNumber(amount), this.HiLo_DefaultColor);
                    break;
            }
        }


    }

    public void EnableHiLoTexts(bool enable)
    {
        this.HiLo_WinLabelGO.gameObject.SetActive(enable);
        this.HiLo_CurrentDoubleAmount.gameObject.SetActive(enable);
    }

    #endregion //HILO_UI

    /// <summary>
    /// Scales x and y only: 1 gives 0.8, 2 gives 1, and 3 or any other value gives 1.2. z stays at
    /// 1.
    /// </summary>
    public void ScaleWinningAmount(int scale)
    {
        var s = Vector3.one;
        switch (scale)
        {
            case 1:
                s = Vector3.one - new Vector3(.2f, .2f, 0f);
                break;
            case 2:
                s = Vector3.one;
                break;
            case 3:
            default:
                s = Vector3.one + new Vector3(.2f, .2f, 0f);
                break;
        }
        this.HiLo_WinLabelGO.transform.localScale = s;
    }

    private RectTransform winlabelRectTransform;

    /// <summary>
    /// Sets the win label's anchored y to state in canvas units and keeps x. The RectTransform is
    /// fetched on first use and then cached.
    /// </summary>
    public void PositionWinningAmount(int state)
    {
        if (winlabelRectTransform == null)
        {
            this.winlabelRectTransform = HiLo_WinLabelGO.GetComponent<RectTransform>();
        }

        winlabelRectTransform.anchoredPosition = new Vector2(winlabelRectTransform.anchoredPosition.x, state);
    }

    #region PayoutHand

    /// <summary>
    /// Below 5, the star at the index becomes the current selector, the one before it becomes
    /// winning, and the one two back is reset when it exists. Index 3 gives: 3 current, 2 winning,
    /// 1 reset. The index must be at least 1 because index − 1 is read. At 5 or more, element index
    /// − 1 becomes both winning and current and index − 2 is reset; 5 gives element 4 winning and
    /// current and element 3 reset.
    /// </summary>
    public void SetupBonusPayoutElements(int indexOfActiveStar)
    {
        if (indexOfActiveStar < 5)
        {
            this.HighCardPayoutElementView[indexOfActiveStar].SetCurrentSelector();
            this.HighCardPayoutElementView[indexOfActiveStar - 1].SetThisWinningAmount();
            if (indexOfActiveStar - 2 >= 0)
            {
                this.HighCardPayoutElementView[indexOfActiveStar - 2].ResetThisWinningAmount();
            }
        }
        else
        {
            this.HighCardPayoutElementView[indexOfActiveStar - 1].SetThisWinningAmount();
            this.HighCardPayoutElementView[indexOfActiveStar - 1].SetCurrentSelector();
            this.HighCardPayoutElementView[indexOfActiveStar - 2].ResetThisWinningAmount();
        }
    }

    /// <summary>
    /// Every element is reset, and its default amount becomes basicAmount × multipliers[i]. For
    /// example, 10 with multipliers {1, 2, 4} gives 10, 20 and 40.
    /// </summary>
    public void ResetPayoutElements(int basicAmount, int[] multipliers, bool totalReset = false)
    {
        for (int i = 0; i < this.HighCardPayoutElementView.Length; i++)
        {
            this.HighCardPayoutElementView[i].ResetElements();
            this.HighCardPayoutElementView[i].SetDefaultWinningAmountText(basicAmount * multipliers[i]);
        }
    }

    /// <summary>
    /// At index 0 there is no previous element, so only the selector is set.
    /// </summary>
    public void SetupCurrentPayoutElement(int index)
    {
        if (index > 0)
            this.HighCardPayoutElementView[index - 1].SetThisWinningAmount();
        this.HighCardPayoutElementView[index].SetCurrentSelector();
    }

    /// <summary>
    /// Button-press payout: it skips the star count-down, waits half of balanceFadeTime, invokes
    /// PayoutCallback, waits the other half, then re-enables the buttons and stops the coin effect.
    /// </summary>
    public void PayoutWinnings()
    {
        this.StartCoroutine(this.AnimatePayout(true));
    }

    /// <summary>
    /// The deal variant waits half of balanceFadeTime, then re-enables the buttons. It neither
    /// invokes PayoutCallback nor stops the coin effect.
    /// </summary>
    public void PayoutWinningFromDeal()
    {
        this.StartCoroutine(this.AnimatePayout(true, true));
    }

    #endregion //PayoutHand

    #region Help Section

    public void SetHowToPlayText(string text)
    {
        HowToPlayTextMesh.text = text;
    }

    /// <summary>
    /// The page moves by one and is clamped to [1, pageCount], for example page 3 of 5 with next
    /// gives "4/5". Pages past the first get the hands subheader, and page 1 gets the basics
    /// subheader.
    /// </summary>
    public void Button_NextPrevPageHowToPlay_Click(bool next)
    {
        int totalPage = HowToPlayTextMesh.GetTextInfo(HowToPlayTextMesh.text).pageCount;
        HowToPlayTextMesh.pageToDisplay = Mathf.Clamp((HowToPlayTextMesh.pageToDisplay + (next ? 1 : -1)), 1, totalPage);

        if (HowToPlayTextMesh.pageToDisplay > 1)
            this.SubHeaderTextMesh.text = "Standard Poker Hands";
        else
            this.SubHeaderTextMesh.text = "Video Poker Basics";

        this.PageNumTextMesh.text = HowToPlayTextMesh.pageToDisplay.ToString() + "/" + totalPage.ToString();
    }



    /// <summary>
    /// Both listed modes show the star container (the parent of the first star). Any other mode
    /// leaves the texts and stars untouched.
    /// </summary>
    public void SetHiLoDescription(HiLoModeController.HILOMode mode)
    {
        switch (mode)
        {
            case HiLoModeController.HILOMode.HIGHLOW:
                this.ChangeText(this.HiLo_DescLabel, "High/Low Bonus", Color.white);
                this.ChangeText(this.HiLo_DescInfo, "Is the next card Higher or Lower?\nGuess all 4 and win big!", Color.white);
                this.StarsRefs[0].parent.gameObject.SetActive(true);
                break;
            case HiLoModeController.HILOMode.HIGHCARD:
                this.ChangeText(this.HiLo_DescLabel, "High Card Wins", Color.white);
                this.ChangeText(this.HiLo_DescInfo, "Pick a Higher Card & Win!\nGet 5 in row for a Bonus Jackpot.", Color.white);
                this.StarsRefs[0].parent.gameObject.SetActive(true);
                break;
        }
    }
    #endregion //Help Section

    #endregion //External HUD Interface Methods

    #region Internal HUD Interface Methods

    protected void ChangeText(TextMeshProUGUI text, String stringObj, Color color)
    {
        text.text = stringObj;
        text.color = color;
    }

    /// <summary>
    /// true tweens alpha to 0 and false to 1 over a third of a second. The completion handler
    /// writes the exact final value.
    /// </summary>
    protected void FadeInOutObject(bool fadeIn, CanvasGroup cvg)
    {
        GoTweenConfig config = new GoTweenConfig();
        config.floatProp("alpha", fadeIn ? 0f : 1f);
        config.onComplete(delegate { cvg.alpha = fadeIn ? 0f : 1f; });
        Go.to(cvg, 1f / 3f, config);
    }

    /// <summary>
    /// Clearing blocksRaycasts as well as interactable lets clicks pass through the group to
    /// whatever lies beneath it.
    /// </summary>
    protected void SetInteractableObject(bool istrue, CanvasGroup cvg)
    {
        cvg.interactable = istrue;
        cvg.blocksRaycasts = istrue;
    }

    #region StarBonus

    protected void AnimateStarReceiving(int index)
    {
        // Scale is zeroed before the tween so the star grows from nothing. Its sound and
        // activation happen when the tween begins, and BackOut makes it overshoot slightly before
        // settling at 1.
        this.activeStars[index].rectTransform.localScale = Vector3.zero;
        GoTweenConfig config = new GoTweenConfig();
        config.setIsTo();
        config.scale(1);
        config.onBegin(delegate
        {
            VideoPokerSoundController.Instance.PlaySound("starEarn");
            this.activeStars[index].gameObject.SetActive(true);
        });
        config.setEaseType(GoEaseType.BackOut);
        Go.to(this.activeStars[index].rectTransform, .5f, config);
    }

    /// <summary>
    /// Returns only the tween length (0.25 s), not the delay, so a caller waiting on the last star
    /// must add that star's delay itself.
    /// </summary>
    protected float AnimateStarDisappear(int index, float delay = 0)
    {
        float animDuration = .25f;
        GoTweenConfig config = new GoTweenConfig();
        config.setIsTo();
        config.scale(0);
        config.setDelay(delay);
        config.onComplete(delegate { this.activeStars[index].gameObject.SetActive(false); });
        config.setEaseType(GoEaseType.BackIn);
        Go.to(this.activeStars[index].rectTransform, animDuration, config);
        return animDuration;
    }

    /// <summary>
    /// Locks both Hi/Lo buttons, grows the star at index, and after 0.25 s runs the star count-down
    /// payout to completion. The stars then retract with delays of 0.1 × (5 − i), up to 0.5 s for
    /// star 0. The wait of 0.25 + 0.5 s covers that last retraction before BonusWinCallback runs
    /// and the buttons unlock.
    /// </summary>
    protected IEnumerator AnimateBonusWinning(int index)
    {
        float waitTime = 0;

        this.btnd.interactable = false;
        this.btncb.interactable = false;

        waitTime = .25f;
        this.AnimateStarReceiving(index);
        yield return new WaitForSeconds(waitTime);
        yield return StartCoroutine(this.AnimatePayout());

        for (int i = 4; i >= 0; i--)
        {
            waitTime = this.AnimateStarDisappear(i, .1f * (5 - i));
        }
        yield return new WaitForSeconds(waitTime + .5f);
        BonusWinCallback.Invoke();
        this.btnd.interactable = true;
        this.btncb.interactable = true;
    }

    protected IEnumerator AnimatePayout(bool isCalledFromButtonPress = false, bool isFromDeal = false)
    {
        this.btnd.interactable = false;
        this.btncb.interactable = false;

        VideoPokerSoundController.Instance.PlaySound("chipsCollecting");

        // The first argument is 1 for a button-press payout and 0 for a bonus payout.
        this.coinsFlyFx.Play(isCalledFromButtonPress ? 1 : 0, 0);

        if (!isCalledFromButtonPress)
        {
            // The bonus text must parse as a float. The loop then subtracts startVal /
            // (balanceFadeTime / balanceFadeStep) each tick: 300 with 3 s and 0.1 s ticks steps
            // down by 10, showing 300, 290 and so on before the final "0". A start value of 0 or
            // less skips the loop.
            var startVal = float.Parse(this.StarsBonusText.text);
            var temp = startVal;

            while (temp > 0)
            {
                this.StarsBonusText.text = Mathf.FloorToInt(temp).ToString("#,##0");
                yield return new WaitForSeconds(this.balanceFadeStep);
                temp -= startVal / (this.balanceFadeTime / this.balanceFadeStep);
            }

            this.StarsBonusText.text = "0";
            yield return new WaitForSeconds(this.balanceFadeStep);
        }
        else
        {
            yield return new WaitForSeconds(this.balanceFadeTime / 2);
        }

        if (isCalledFromButtonPress && !isFromDeal)
        {
            this.PayoutCallback.Invoke();
            yield return new WaitForSeconds(this.balanceFadeTime / 2);
        }

        // A bonus payout leaves both buttons to the bonus sequence, which enables them after its callback.
        this.btnd.interactable = isCalledFromButtonPress;
        this.btncb.interactable = isCalledFromButtonPress;

        // After a deal payout the coin effect keeps playing.
        if (!isFromDeal)
            this.coinsFlyFx.Stop();
    }

    protected void AnimateBonusWinningText()
    {
        // Same grow-from-zero, BackOut pattern as the star, lasting a third of a second.
        this.StarsBonusText.rectTransform.localScale = Vector3.zero;
        GoTweenConfig config = new GoTweenConfig();
        config.setIsTo();
        config.scale(1);
        config.onComplete(delegate { });
        config.setEaseType(GoEaseType.BackOut);
        Go.to(this.StarsBonusText.rectTransform, 1f / 3f, config);
    }

    #endregion //StarBonus

    protected void AnimateDropdownMenu(bool show)
    {
        // Tween targets: the full authored size and position when opening, or one tenth of the
        // height and half of the y position when closing.
        var size = show ? this.initWidth : new Vector2(this.initWidth.x, this.initWidth.y / 10);
        var pos  = show ? this.initPos : new Vector2(this.initPos.x, this.initPos.y / 2);
        // The menu first jumps to the opposite state so that the tween has a start. With an
        // authored size of (200, 600) at (0, -300), opening snaps to (200, 60) at (0, -150) and
        // grows back. Closing snaps to full size and shrinks.
        this._dropDownMenu.sizeDelta = show ? new Vector2(this.initWidth.x, this.initWidth.y / 10) : this.initWidth;
        this._dropDownMenu.anchoredPosition = show ? new Vector2(this.initPos.x, this.initPos.y / 2) : this.initPos;
        // Child 0 stays visible throughout. The other children are hidden while the menu moves and
        // only set to show at completion, when a close also deactivates the menu.
        _dropDownButtons[0].SetActive(true);
        GoTweenConfig config = new GoTweenConfig();
        config.setIsTo();
        config.onBegin(delegate
        {
            this._dropDownMenu.gameObject.SetActive(true);
            for (int i = 1; i < this._dropDownButtons.Length; i++)
                this._dropDownButtons[i].SetActive(false);
        });
        config.onComplete(delegate
        {
            for (int i = 1; i < this._dropDownButtons.Length; i++)
                this._dropDownButtons[i].SetActive(show);
            this._dropDownMenu.gameObject.SetActive(show);
        });
        config.vector2Prop("sizeDelta", size);
        config.vector2Prop("anchoredPosition", pos);
        config.setEaseType(GoEaseType.Linear);
        config.setUpdateType(GoUpdateType.FixedUpdate);
        Go.to(this._dropDownMenu, animationDropDownTime, config);
    }

    public void AnimateScreenDefault(RectTransform screenRectTransform, bool show, FastAction actionOnComplete)
    {
        var currpos = screenRectTransform.anchoredPosition;
        screenRectTransform.gameObject.SetActive(true);
        var config = new GoTweenConfig();
        // The (0, -700) anchoredPosition offset is relative to wherever the screen currently sits.
        // Go.from starts an opening screen 700 units below and brings it back, while Go.to moves a
        // closing screen 700 units down.
        var vector2TweenProperty = new Vector2TweenProperty("anchoredPosition", new Vector2(0, -700), true);

        config.addTweenProperty(vector2TweenProperty);

        config.isFrom = show;

        // When showing, nothing is attached to completion, so actionOnComplete is ignored on that
        // path.
        if (show)
        {
            config.onBegin(delegate { });
        }
        else
        {
            // After the hide tween, the callback runs and the saved position is restored, so the
            // next opening slides in from the original place.
            config.onComplete(delegate
            {
                if (actionOnComplete != null)
                    actionOnComplete.Call();
                if (!show)
                    screenRectTransform.anchoredPosition = currpos;
            });
        }

        config.setEaseType(show ? GoEaseType.BackOut : GoEaseType.BackIn);
        config.setUpdateType(GoUpdateType.FixedUpdate);
        if (show)
            Go.from(screenRectTransform, this.animationWindowTime, config);
        else
            Go.to(screenRectTransform, this.animationWindowTime, config);


        //transparent background
        var background = screenRectTransform.GetChild(0).GetComponent<Image>();
        var config1    = new GoTweenConfig();
        var imgAlpha   = new ColorTweenProperty("color", new Color(0f, 0f, 0f, show ? 200f / 255f : 25f / 255f), false);
        config1.addTweenProperty(imgAlpha);
        Go.to(background, show ? this.animationWindowTime / 2 : this.animationWindowTime / 2, config1);
    }

    #endregion //Internal HUD Interface Methods

    #region CallBacks

    /// <summary>
    /// Invoked at the end of AnimateBonusWinning, after the stars have retracted.
    /// </summary>
    public Callback BonusWinCallback;

    /// <summary>
    /// Invoked midway through a button-press payout, between the two half-length waits.
    /// </summary>
    public Callback PayoutCallback;

    /// <summary>
    /// Invoked first when the settings screen is hidden through HUD_SettingsHideButton.
    /// </summary>
    public Callback SaveSettingsCallback;

    #endregion //CallBacks
}
