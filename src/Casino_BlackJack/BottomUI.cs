/*
 * Builds the blackjack bottom bar from prefab references, then shows, hides, enables and
 * repositions those buttons in response to events raised by the gameplay controller. Awake
 * instantiates every configured button, routes each click to a Press method on this object by
 * name, and ends with everything hidden. OnEnable then subscribes the show and hide handlers, so
 * the buttons exist before any event arrives. The betting state shows the bet chips, Deal and
 * Clear. The play state shows Hit, Stand, Double and Split, and the count kept in
 * currentActiveButtons picks a pixel layout from ButtonRuntimePositions. Press handlers forward
 * the choice to the gameplay controller, play a sound and, for play actions, log an event to the
 * backend.
 */
using UnityEngine;

using Casino_TableGames;

namespace Casino_BlackJack
{
public class BottomUI : MonoBehaviour 
{
	public Transform ButtonDealRef;
	public Transform ButtonClearRef;
	public Transform ButtonHitRef;
	public Transform ButtonStandRef;
	public Transform ButtonDoubleRef;
	public Transform ButtonSplitRef;
	public Transform ButtonContinueRef;
	public Transform ButtonBet2xRef;	
	public Transform WidgetBetRef;
	
	/// <summary>
	/// Indexed by the variant's bet amount values, not by button order: a variant entry n selects
	/// ButtonBetsRef[n].
	/// </summary>
	public Transform[] ButtonBetsRef;
	public BetListGrid BetScalerObject;
	
	/// <summary>
	/// Local offsets for the first bet button and the gap between neighbours; button i sits at
	/// BetStartX + BetSpacing * i, so with the defaults the third button (i = 2) is at x 3.5.
	/// </summary>
	public float BetStartX = 1.5f;
	public float BetStartY = 0.1f;
	public float BetSpacing = 1f;
	
	public Transform DebugButtonShuffleRef;
	public Transform DebugButtonDealCardRef;
	public Transform DebugButtonBonusWheelRef;
	
	public tk2dCamera BlackjackCamera;
	/// <summary>
	/// Pixel layouts for the play buttons; the layout whose buttonCount equals currentActiveButtons
	/// is applied when the controller starts waiting for the player.
	/// </summary>
	public ButtonPositions[] ButtonRuntimePositions;
	
	public AudioClip sfxButtonPress;
	public AudioClip sfxMakeBet;
	public AudioClip sfxChipCollect;
	
	private Transform myTransform;
	private int numBetButtons;
	private GameObject[] buttonBetsGO = null;
	private WidgetTotalBet totalBetWidget;
	
	private GameObject buttonDealGO = null;
	public GameObject ButtonDealGameObject
	{
		get
		{
			return buttonDealGO;
		}
	}
	private GameObject buttonClearGO = null;
	private GameObject buttonHitGO = null;
	private GameObject buttonStandGO = null;
	private GameObject buttonDoubleGO = null;
	private GameObject buttonSplitGO = null;
	private GameObject buttonContinueGO = null;
	private GameObject buttonBet2xGO = null;
	
	private tk2dUIItem buttonHitUIItem;
	private tk2dUIItem buttonStandUIItem;
	private tk2dUIItem buttonSplitUIItem;
	private tk2dUIItem buttonDoubletUIItem;
	private tk2dUIItem buttonBetUIItem;
	private tk2dUIItem buttonBet2xUIItem;
	
	private tk2dButton buttonHitTk2dButton;
	private tk2dButton buttonStandTk2dButton;
	private tk2dCameraAnchor buttonClearAnchor;
	
	/// <summary>
	/// Play buttons counted for layout: 2 for Hit and Stand, plus one each for Double and Split
	/// when they are shown, and 0 while the play buttons are hidden.
	/// </summary>
	protected int currentActiveButtons;
	protected UserInterface UserInterfaceContoller;
	
	void Awake()
	{
		myTransform = transform;
		currentActiveButtons = 0;
		// Camera.main and BlackJackGame.Instance are read without a null check, so both must
		// already be available when this object wakes.
		BlackjackCamera = Camera.main.GetComponent<tk2dCamera>();		
		BlackjackVariantsData variant = BlackJackGame.Instance.GetVariantInfo();
		UserInterfaceContoller = FindObjectOfType<UserInterface>();
	
		// BUTTON BET
		numBetButtons = variant.betAmtData.Length;
		buttonBetsGO = new GameObject[numBetButtons];
		for(uint i = 0; i < numBetButtons; ++i)
		{
			int idx = (int)variant.betAmtData[i];
			if( ButtonBetsRef[idx] )
			{
				Transform buttonBet = Instantiate(ButtonBetsRef[idx], myTransform.position + new Vector3(BetStartX + BetSpacing * i, BetStartY, 0), Quaternion.identity) as Transform;
				buttonBet.parent = BetScalerObject.transform;
				buttonBet.name = ButtonBetsRef[idx].name;
				// Clicks arrive by SendMessage on this object, so each method name string must
				// match a public Press method here exactly.
				buttonBet.GetComponent<tk2dUIItem>().sendMessageTarget = this.gameObject;
				buttonBet.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "PressBet";
				buttonBetsGO[i] = buttonBet.gameObject;
			}
		}
		BetScalerObject.Scale();
		BetScalerObject.PrepareBets();
		
		// BUTTON DEAL
		if( ButtonDealRef )
		{
			// Each action button is placed at this object's position plus the prefab's own
			// position, parented here, and bound to the tk2d screen camera so its pixel offsets
			// take effect.
			Transform buttonDeal = Instantiate(ButtonDealRef, myTransform.position + ButtonDealRef.position, Quaternion.identity) as Transform; 
			buttonDeal.parent = myTransform;
			buttonDeal.name = ButtonDealRef.name;
			buttonDeal.GetComponent<tk2dUIItem>().sendMessageTarget = this.gameObject;
			buttonDeal.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "PressDeal";
			SetCameraAnchor(buttonDeal.GetComponent<tk2dCameraAnchor>());
			buttonDealGO = buttonDeal.gameObject;		
		}
		
		// CLEAR BET
		if( ButtonClearRef )
		{
			Transform buttonClear = Instantiate(ButtonClearRef, myTransform.position + ButtonClearRef.position, Quaternion.identity) as Transform;
			buttonClear.parent = myTransform;
			buttonClear.name = ButtonClearRef.name;
			buttonClear.GetComponent<tk2dUIItem>().sendMessageTarget = this.gameObject;
			buttonClear.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "PressClearBet";
			SetCameraAnchor(buttonClear.GetComponent<tk2dCameraAnchor>());
			buttonClearGO = buttonClear.gameObject;
			// The Clear anchor is kept so ShowBetButtons can move it by aspect ratio.
			buttonClearAnchor = buttonClear.GetComponent<tk2dCameraAnchor>();
		}
		
		// HIT
		if( ButtonHitRef )
		{
			Transform buttonHit = Instantiate(ButtonHitRef, myTransform.position + ButtonHitRef.position, Quaternion.identity) as Transform;
			buttonHit.parent = myTransform;
			buttonHit.name = ButtonHitRef.name;
			buttonHit.GetComponent<tk2dUIItem>().sendMessageTarget = this.gameObject;
			buttonHit.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "PressHit";
			SetCameraAnchor(buttonHit.GetComponent<tk2dCameraAnchor>());
			buttonHitGO = buttonHit.gameObject;
			buttonHitUIItem = buttonHitGO.GetComponent<tk2dUIItem>();
			// Hit and Stand keep both their tk2dUIItem and tk2dButton so DisableGameButtons can
			// switch off both input components.
			buttonHitTk2dButton = buttonHitGO.GetComponent<tk2dButton>();
		}

		// STAND
		if( ButtonStandRef )
		{
			Transform buttonStand = Instantiate(ButtonStandRef, myTransform.position + ButtonStandRef.position, Quaternion.identity) as Transform;
			buttonStand.parent = myTransform;
			buttonStand.name = ButtonStandRef.name;
			buttonStand.GetComponent<tk2dUIItem>().sendMessageTarget = this.gameObject;
			buttonStand.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "PressStand";
			SetCameraAnchor(buttonStand.GetComponent<tk2dCameraAnchor>());
			buttonStandGO = buttonStand.gameObject;
			buttonStandUIItem = buttonStandGO.GetComponent<tk2dUIItem>();
			buttonStandTk2dButton = buttonStandGO.GetComponent<tk2dButton>();
		}
		
		// DOUBLE
		if( ButtonDoubleRef )
		{
			Transform buttonDouble = Instantiate(ButtonDoubleRef, myTransform.position + ButtonDoubleRef.position, Quaternion.identity) as Transform;
			buttonDouble.parent = myTransform;
			buttonDouble.name = ButtonDoubleRef.name;
			buttonDouble.GetComponent<tk2dUIItem>().sendMessageTarget = this.gameObject;
			buttonDouble.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "PressDouble";
			SetCameraAnchor(buttonDouble.GetComponent<tk2dCameraAnchor>());
			buttonDoubleGO = buttonDouble.gameObject;
			buttonDoubletUIItem = buttonDoubleGO.GetComponent<tk2dUIItem>();
		}
		
		// SPLIT
		if( ButtonSplitRef )
		{
			Transform buttonSplit = Instantiate(ButtonSplitRef, myTransform.position + ButtonSplitRef.position, Quaternion.identity) as Transform;
			buttonSplit.parent = myTransform;
			buttonSplit.name = ButtonSplitRef.name;
			buttonSplit.GetComponent<tk2dUIItem>().sendMessageTarget = this.gameObject;
			buttonSplit.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "PressSplit";
			SetCameraAnchor(buttonSplit.GetComponent<tk2dCameraAnchor>());
			buttonSplitGO = buttonSplit.gameObject;
			buttonSplitUIItem = buttonSplitGO.GetComponent<tk2dUIItem>();
		}
		
		// CONTINUE
		if( ButtonContinueRef )
		{
			Transform buttonContinue = Instantiate(ButtonContinueRef, myTransform.position + ButtonContinueRef.position, Quaternion.identity) as Transform;
			buttonContinue.parent = myTransform;
			buttonContinue.name = ButtonContinueRef.name;
			buttonContinue.GetComponent<tk2dUIItem>().sendMessageTarget = this.gameObject;
			buttonContinue.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "PressContinue";
			SetCameraAnchor(buttonContinue.GetComponent<tk2dCameraAnchor>());
			buttonContinueGO = buttonContinue.gameObject;
			// The Continue button's UI item is stored in buttonBetUIItem, so DisableBetButtons and
			// RestoreBetButtons toggle Continue and Bet2x.
			buttonBetUIItem = buttonContinue.GetComponent<tk2dUIItem>();
		}
		
		// BUTTON BET2X
		if( ButtonBet2xRef )
		{
			Transform buttonBet2x = Instantiate(ButtonBet2xRef, myTransform.position + ButtonBet2xRef.position, Quaternion.identity) as Transform;
			buttonBet2x.parent = myTransform;
			buttonBet2x.name = ButtonBet2xRef.name;
			buttonBet2x.GetComponent<tk2dUIItem>().sendMessageTarget = this.gameObject;
			buttonBet2x.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "PressDoubleBet";
			SetCameraAnchor(buttonBet2x.GetComponent<tk2dCameraAnchor>());
			buttonBet2xGO = buttonBet2x.gameObject;
			buttonBet2xUIItem = buttonBet2x.GetComponent<tk2dUIItem>();
		}
		
		// Hides every button, and hides Clear through UpdateBetValue(0). This touches each play
		// and continue button, so it needs all of them to have been created above.
		HideAllButtons();
	}
	
	private void OnEnable()
	{
		GameplayController.Instance.OnBetChangeEvent 					+= UpdateBetValue;
		GameplayController.Instance.OnBetResetEvent 					+= ResetBetValue;
		GameplayController.Instance.OnGameStateChangeBettingEvent 		+= ShowBetButtons;
		GameplayController.Instance.OnGameStateChangeWaitBeforeFirstEvent	+= HideBetButtons;
		GameplayController.Instance.OnGameStateChangeWaitForFirstEvent 	+= ShowGameButtons;
		GameplayController.Instance.OnGameStateChangeWaitForPlayerEvent += UpdateButtonsAnchorPositions;
		GameplayController.Instance.OnSplitEnableEvent					+= ShowSplitButton;
		GameplayController.Instance.OnDoubleEnableEvent 				+= ShowDoubleButton;
		GameplayController.Instance.OnGameStateChangeWaitBeforeDealerEvent 	+= HideDealButtons;
		GameplayController.Instance.OnGameStateChangeWaitForSplitEvent  	+= HideDealButtons;
		GameplayController.Instance.OnGameStateChangeWaitForDealerEvent 	+= ShowOnFinishDealButtons;
		// OnHitEvent has two handlers that receive the same flag: the first hides Double and
		// Split, the second turns off input on all four play buttons.
		GameplayController.Instance.OnHitEvent 							+= HideGameButtonsDuringPlay;
		GameplayController.Instance.OnHitEvent 							+= DisableGameButtons;
		GameplayController.Instance.OnShuffleEvent						+= ShowBetButtons;
		GameplayController.Instance.OnFinishDealEvent					+= ShowGameButtons;
		GameplayController.Instance.OnConfirmInsureEvent				+= ShowGameButtons;
	}
	
	private void OnDisable()
	{
		// Skipped if the controller no longer exists.
		if( GameplayController.Instance != null )
		{
			GameplayController.Instance.OnBetChangeEvent 					-= UpdateBetValue;
			GameplayController.Instance.OnBetResetEvent 					-= ResetBetValue;
			GameplayController.Instance.OnGameStateChangeBettingEvent 		-= ShowBetButtons;
			GameplayController.Instance.OnGameStateChangeWaitBeforeFirstEvent -= HideBetButtons;
			GameplayController.Instance.OnGameStateChangeWaitForFirstEvent 	-= ShowGameButtons;
			GameplayController.Instance.OnGameStateChangeWaitForPlayerEvent -= UpdateButtonsAnchorPositions;
			GameplayController.Instance.OnSplitEnableEvent					-= ShowSplitButton;
			GameplayController.Instance.OnDoubleEnableEvent 				-= ShowDoubleButton;
			GameplayController.Instance.OnGameStateChangeWaitBeforeDealerEvent -= HideDealButtons;
			GameplayController.Instance.OnGameStateChangeWaitForSplitEvent  	-= HideDealButtons;
			GameplayController.Instance.OnGameStateChangeWaitForDealerEvent 	-= ShowOnFinishDealButtons;
			GameplayController.Instance.OnHitEvent 							-= HideGameButtonsDuringPlay;
			GameplayController.Instance.OnHitEvent 							-= DisableGameButtons;
			GameplayController.Instance.OnShuffleEvent						-= ShowBetButtons;
			GameplayController.Instance.OnFinishDealEvent					-= ShowGameButtons;
			GameplayController.Instance.OnConfirmInsureEvent				-= ShowGameButtons;
		}
	}
	
	/// <summary>
	/// Entering betting hides the play, Continue and Bet2x buttons, shows every bet button and
	/// Deal, and passes the balance to BetScalerObject.EnableBets. Clear is not activated here;
	/// UpdateBetValue and ResetBetValue control it.
	/// </summary>
	private void ShowBetButtons(int playerBalance)
	{
		buttonHitGO.SetActive(false);
		buttonStandGO.SetActive(false);
		buttonDoubleGO.SetActive(false);
		buttonSplitGO.SetActive(false);
		buttonContinueGO.gameObject.SetActive(false);
		buttonBet2xGO.gameObject.SetActive(false);
		foreach(GameObject button in buttonBetsGO)
		{
			button.gameObject.SetActive(true);
		}
		BetScalerObject.EnableBets(playerBalance);
		buttonDealGO.SetActive(true);
		// Only an exact 4:3 aspect moves Clear to -775 px; any other aspect uses -220 px.
		if(BetScalerObject.WidthAspect == 4f && BetScalerObject.HeightAspect == 3f)
		{
			buttonClearAnchor.AnchorOffsetPixels = new Vector2(-775f, 0f);
		}
		else
		{
			buttonClearAnchor.AnchorOffsetPixels = new Vector2(-220f, 0f);
		}
	}
	
	private void ShowBetButtons(bool show)
	{
		foreach(GameObject button in buttonBetsGO)
		{
			button.gameObject.SetActive(show);
		}
		buttonDealGO.SetActive(show);
		buttonClearGO.SetActive(show);
	}
	
	/// <summary>
	/// Switches from betting to play by hiding the bet buttons, Deal and Clear, then showing the
	/// four play buttons.
	/// </summary>
	private void ShowGameButtons()
	{
		foreach(GameObject button in buttonBetsGO)
		{
			button.gameObject.SetActive(false);
		}
		buttonDealGO.SetActive(false);
		buttonClearGO.SetActive(false);
		ShowGameButtons(true);
	}
	
	private void ShowGameButtons(bool show)
	{
		if(show)
		{
			// Only Hit and Stand are counted, even though Double and Split are activated here too;
			// ShowDoubleButton and ShowSplitButton add those to the count.
			currentActiveButtons = 2;
		}
		else
		{
			currentActiveButtons = 0;
		}
		buttonHitGO.SetActive(show);
		buttonStandGO.SetActive(show);
		buttonDoubleGO.SetActive(show);
		buttonSplitGO.SetActive(show);
	}
	
	private void ShowDoubleButton(bool show)
	{
		buttonDoubleGO.SetActive(show);
		// A count above 2 means an extra button is already counted, so hiding subtracts one. At 2
		// or less, hiding leaves the count alone so it never drops below the base. Showing always
		// adds one: 2 → show → 3 → hide → 2, and 0 → hide → 0.
		if(currentActiveButtons > 2)
		{
			currentActiveButtons += show ? 1 : -1;
		}
		else
		{
			currentActiveButtons += show ? 1 : 0;
		}
	}
	
	private void ShowSplitButton(bool show)
	{
		// Example: with Double shown and a count of 3, showing Split gives 4 and hiding it returns
		// 3; with Double hidden and a count of 2, hiding Split keeps 2.
		buttonSplitGO.SetActive(show);
		// Split is counted only above Hit, Stand and a shown Double (which is set just before).
		if(currentActiveButtons > (buttonDoubleGO.activeSelf ? 3 : 2))
		{
			currentActiveButtons += show ? 1 : -1;
		}
		else
		{
			currentActiveButtons += show ? 1 : 0;
		}
	}
	
	private void ShowOnFinishDealButtons()
	{
		buttonContinueGO.gameObject.SetActive(true);
	}
	
	private void HideBetButtons()
	{
		ShowBetButtons(false);
	}
	
	/// <summary>
	/// The flag is inverted: true hides the four play buttons. currentActiveButtons is left
	/// unchanged.
	/// </summary>
	private void HideGameButtons(bool hide)
	{
		buttonHitGO.SetActive(!hide);
		buttonStandGO.SetActive(!hide);
		buttonDoubleGO.SetActive(!hide);
		buttonSplitGO.SetActive(!hide);
	}
	
	/// <summary>
	/// Only Double and Split are affected; Hit and Stand stay visible.
	/// </summary>
	private void HideGameButtonsDuringPlay(bool hide)
	{
		buttonDoubleGO.SetActive(!hide);
		buttonSplitGO.SetActive(!hide);
	}
	
	/// <summary>
	/// Turns off input rather than visibility; Hit and Stand also lose their tk2dButton component.
	/// </summary>
	private void DisableGameButtons(bool disable)
	{
		buttonStandUIItem.enabled = !disable;
		buttonHitUIItem.enabled = !disable;
		buttonSplitUIItem.enabled = !disable;
		buttonDoubletUIItem.enabled = !disable;
		buttonHitTk2dButton.enabled = !disable;
		buttonStandTk2dButton.enabled = !disable;
		
	}
	
	/// <summary>
	/// Awake calls this with currentActiveButtons at 0, so the Double and Split hide calls leave
	/// the count at 0.
	/// </summary>
	private void HideAllButtons()
	{
		HideBetButtons();
		HideGameButtons(true);
		ShowDoubleButton(false);
		ShowSplitButton(false);
		HideContinueButton();
		UpdateBetValue(0);		
	}
	
	private void HideDealButtons()
	{
		buttonDealGO.gameObject.SetActive(false);
		buttonClearGO.gameObject.SetActive(false);
	}
	
	private void HideContinueButton()
	{
		buttonContinueGO.gameObject.SetActive(false);
		buttonBet2xGO.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Clear appears only for a positive bet; zero or a negative value hides it.
	/// </summary>
	private void UpdateBetValue(int value)
	{
		buttonClearGO.SetActive((value > 0));
	}
	
	private void ResetBetValue(int value)
	{
		// Only -1 hides Clear; any other value, including 0, shows it.
		buttonClearGO.SetActive(!(value == -1));
	}
	
	/// <summary>
	/// Each layout whose buttonCount equals currentActiveButtons sets the anchor pixel offset for
	/// its first buttonCount names. If no layout matches, nothing moves. A matching layout needs at
	/// least buttonCount names and positions.
	/// </summary>
	private void UpdateButtonsAnchorPositions()
	{
		foreach(ButtonPositions pos in ButtonRuntimePositions)
		{
			if(pos.buttonCount == currentActiveButtons)
			{
				for(int i=0; i < pos.buttonCount; ++i)
				{
					switch(pos.buttonNames[i])
					{
					case "ButtonHit":
						buttonHitGO.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = pos.buttonPositions[i];
						break;
					case "ButtonStand":
						buttonStandGO.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = pos.buttonPositions[i];
						break;
					case "ButtonDouble":
						buttonDoubleGO.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = pos.buttonPositions[i];
						break;
					case "ButtonSplit":
						buttonSplitGO.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = pos.buttonPositions[i];
						break;
					// A "?" slot goes to whichever of Double or Split is shown, preferring Double;
					// if neither is shown, the slot is ignored.
					case "?":
						if(buttonDoubleGO.activeSelf)
						{
							buttonDoubleGO.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = pos.buttonPositions[i];
						}
						else if(buttonSplitGO.activeSelf)
						{
							buttonSplitGO.GetComponent<tk2dCameraAnchor>().AnchorOffsetPixels = pos.buttonPositions[i];
						}
						break;
					}
				}
			}
		}
	}
	
	#region OnPress
	/// <summary>
	/// Reads the amount from the clicked button's BetButton component and passes it to MakeBet with
	/// the button's world position, then animates the button.
	/// </summary>
	public void PressBet(tk2dUIItem btn)
	{
		BetButton button = btn.GetComponent<BetButton>();
		Debug.Log("Press Bet: " + button.betValue);
		GameplayController.Instance.MakeBet(button.betValue, btn.transform.position);
		
		button.OnClickAnimation();
		// play sfx
		SFXPlayer.Instance.PlayClip(sfxMakeBet);
	}
	
	public void PressClearBet()
	{
		Debug.Log("Pressed Clear Bet");
		// Passes true to ResetBet and plays the chip collect sound.
		GameplayController.Instance.ResetBet(true);
		
		// play sfx
		SFXPlayer.Instance.PlayClip(sfxChipCollect);
	}
	
	public void PressDeal()
	{
		Debug.Log("UserInterface::DealHand");
		GameplayController.Instance.StartDeal();
		
		// play sfx
		SFXPlayer.Instance.PlayClip(sfxButtonPress);	
	}
	
	/// <summary>
	/// Hit, Stand, Split and Double each forward to the controller, play a sound and log a Gameplay
	/// event with no extra data.
	/// </summary>
	public void PressHit()
	{
		Debug.Log("UserInterface::PressHit");
		GameplayController.Instance.Hit();
		SFXPlayer.Instance.PlayClip(sfxButtonPress);
		BackendFactory.GetBackendInstance().LogEvent("Gameplay","Hit",null);
	}
	
	public void PressStand()
	{
		Debug.Log("UserInterface::PressStand");
		GameplayController.Instance.Stand();	
		SFXPlayer.Instance.PlayClip(sfxButtonPress);
		BackendFactory.GetBackendInstance().LogEvent("Gameplay","Stand",null);
	}
	
	public void PressSplit()
	{
		Debug.Log("UserInterface::PressSplit");
		GameplayController.Instance.Split();
		
		// play sfx split
		SFXPlayer.Instance.PlayClip(sfxMakeBet);
		BackendFactory.GetBackendInstance().LogEvent("Gameplay","Split",null);
	}
	
	public void PressDouble()
	{
		Debug.Log("UserInterface::PressDouble");
		GameplayController.Instance.Double();	
		
		// play sfx
		SFXPlayer.Instance.PlayClip(sfxButtonPress);
		BackendFactory.GetBackendInstance().LogEvent("Gameplay","Double",null);
	}
	
	/// <summary>
	/// Keeps the previous bet, then blocks Continue and Bet2x for 2 seconds. Invoke calls
	/// RestoreBetButtons by name, so renaming that method stops the restore without any compile
	/// error.
	/// </summary>
	public void PressContinue()
	{
		Debug.Log("UserInterface::PressContinue");
		GameplayController.Instance.KeepBet();
		
		// play sfx
		SFXPlayer.Instance.PlayClip(sfxButtonPress);
		DisableBetButtons();
		Invoke("RestoreBetButtons", 2f);
	}
	
	/// <summary>
	/// The Obsolete attribute only warns direct callers; the Bet2x button still reaches this
	/// through SendMessage. Apart from playing the bet sound, it follows the same flow as
	/// PressContinue.
	/// </summary>
	[System.Obsolete]
	public void PressDoubleBet()
	{
		Debug.Log("UserInterface::PressDoubleBet");
		GameplayController.Instance.KeepBet();
		
		// play sfx
		SFXPlayer.Instance.PlayClip(sfxMakeBet);
		DisableBetButtons();
		Invoke("RestoreBetButtons", 2f);
	}
	
	public void PressShuffle()
	{
		Debug.Log("Pressed Shuffle");
		GameplayController.Instance.ShuffleCards(true);
	}
	
	public void PressDealCard()
	{
		Debug.Log("Pressed Deal Card");
		GameplayController.Instance.DealCard();
	}
	
	/// <summary>
	/// Calls Reset with false, then the full game reset, in that order.
	/// </summary>
	public void PressResetDeal()
	{
		GameplayController.Instance.Reset(false);
		GameplayController.Instance.TotalGameReset();
	}
	#endregion
	
	/// <summary>
	/// Binds the anchor to the ScreenCamera of the tk2d camera that Awake took from Camera.main;
	/// every created action button goes through this.
	/// </summary>
	private void SetCameraAnchor(tk2dCameraAnchor anchor)
	{
		anchor.AnchorCamera = BlackjackCamera.ScreenCamera;
	}
	
	private void DisableBetButtons()
	{
		buttonBetUIItem.enabled = false;
		buttonBet2xUIItem.enabled = false;
	}
	
	private void RestoreBetButtons()
	{
		buttonBetUIItem.enabled = true;
		buttonBet2xUIItem.enabled = true;
	}
	
	protected void PressBonusWheel()
	{
		GameplayController.Instance.TestWheel();
	}
}
}
