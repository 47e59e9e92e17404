/*
 * Runs the blackjack bonus wheel as a per-frame state machine over DailySpinManager states. It
 * moves from waiting for config through wheel moving in, waiting to spin, spinning, spin complete
 * and award, and back to off. Other code steers it through static request flags, which Update
 * consumes, and through the ads-complete event, whose argument either moves the wheel on screen or
 * sends it away. Spinning draws a result from BlackjackWheelSpinModel and plays it on the
 * animator. The end of the award step reports the chips won through OnSpinCompleteEvent.
 */
using UnityEngine;
using System.Timers;
using TMPro;

namespace Casino_BlackJack
{
	public class BlackjackWheelSpinManager : MonoBehaviour
	{
		[SerializeField]
		private float BlackjackGameZPosition = 500;
		
		[SerializeField]
		private float WaitForHideSecondsAfterSpin = 2f;
		
		public AudioClip WheelFanfare;
		public AudioClip WheelSpin;
		public AudioClip WheelStop;
		
		[SerializeField]
		private BlackjackWheelSpinAnimator wheelSpinAnimator;
		
		[SerializeField]
		private GameObject DailySpinBackground;
		
		[SerializeField]
		private TextMeshPro TotalBonusAmountText;

		[SerializeField]
		private GameObject TotalBonusAmountObject;
		
		[SerializeField]
		private GameObject EndButton;

		[SerializeField]
		private GameObject TapToSpinObject;


		/// <summary>
		/// Starts in WAITING_FOR_CONFIG; Start's call to Reset moves it to OFF at once if the
		/// config is already complete.
		/// </summary>
		private DailySpinManager.DailySpinStates m_state = DailySpinManager.DailySpinStates.WAITING_FOR_CONFIG;


		
		private Animator m_animator;
		
		private BlackjackWheelSpinModel.BlackjackSpinResult m_spinResult;
		private long m_lTotalSpinChipAward;
		private bool m_bSpinAwardPauseComplete;
		private double m_dSpinAwardPauseTime = 5000;
		private System.Timers.Timer m_spinAwardPauseTimer;
		
		/// <summary>
		/// These are static, so requests can be made without a reference to the manager. Each is
		/// cleared when consumed and by every reset.
		/// </summary>
		private static bool _bRequestBeginSpin = false;
		private static bool _bEndBlackjackSpinRequested = false;
		
		

		//REFERENCE TO PUBLIC STATIC
		private static DailySpinManager.DailySpinStates _state;

		public static void RequestBeginSpin()
		{
			_bRequestBeginSpin = true;
		}
		public static void RequestEndSpin()
		{
			_bEndBlackjackSpinRequested = true;
		}
		
		/// <summary>
		/// A copy of m_state, taken at the top of each Update and shared across instances because
		/// it is static.
		/// </summary>
		public static DailySpinManager.DailySpinStates SpinState{
			get{ return _state; }
		}

		public DailySpinManager.DailySpinStates WAITING_FOR_CONFIG { get; private set; }

		/// <summary>
		/// The handler is attached only while enabled and removed again in OnDisable.
		/// </summary>
		private void OnEnable()
		{
			GameplayController.Instance.OnAdsCompleteEvent += ShowWheelFromControllerCall;
		}
		
		private void OnDisable()
		{
			GameplayController.Instance.OnAdsCompleteEvent -= ShowWheelFromControllerCall;
		}

		private void Awake()
		{
			// The manager survives scene loads; SceneAllowed then gates the wheel by the loaded
			// level's name.
			DontDestroyOnLoad(gameObject);
		}

		// Use this for initialization
		void Start ()
		{
			m_animator = GetComponent<Animator>();
			Reset();
		}

		private void LateUpdate()
		{
			// Runs after Update, so the tap-to-spin prompt matches the state Update just set.
			switch(m_state)
			{
			case DailySpinManager.DailySpinStates.WHEEL_MOVING_IN:
				if(TapToSpinObject != null)
				{
					TapToSpinObject.SetActive(false);
				}
				break;
			case DailySpinManager.DailySpinStates.WAITING_TO_SPIN:
				if(TapToSpinObject != null)
				{
					TapToSpinObject.SetActive(true);
				}
				break;
			}
		}
		
		void Update()
		{
			//For debug inspection
			_state = m_state;
			switch (m_state)
			{
			case DailySpinManager.DailySpinStates.WAITING_FOR_CONFIG:
				// The config wait ends once the config is complete.
				if (BlackjackWheelSpinModel.ConfigComplete)
				{
					m_state = DailySpinManager.DailySpinStates.OFF;
				}
				break;
			case DailySpinManager.DailySpinStates.OFF:
				// Reset leaves the state at OFF once config is complete, so OFF is left only
				// through MoveWheelOnScreen, for example from the ads-complete event or
				// RESETTING_WHEEL. The key is reapplied so that a changed variant config rebuilds
				// the wheel.
				if (AllowedToLaunchBigSpin())
				{
					BlackjackWheelSpinModel.ConfigKey = BlackJackGame.Instance.GetVariantInfo().wheelConfig.text;
					//move the spin manager to the blackjack game zPosition to capture input
					transform.SetPosZ(BlackjackGameZPosition);
					Reset();
				}
				break;
			case DailySpinManager.DailySpinStates.WHEEL_MOVING_IN:
				AdManager.Instance.HideBannerAds();
				SFXPlayer.Instance.PlayClip (WheelFanfare);
				// Moves on in the same frame the fanfare plays.
				m_state = DailySpinManager.DailySpinStates.WAITING_TO_SPIN;
				//don't currently have a mechanism for a wheel-in animation to transition to spin-wait
				break;
			case DailySpinManager.DailySpinStates.WAITING_TO_SPIN:
				if (_bRequestBeginSpin)
				{
					m_state = DailySpinManager.DailySpinStates.WHEEL_SPINNING;
					if (WheelSpin != null) SFXPlayer.Instance.PlayClip (WheelSpin);
					_bRequestBeginSpin = false;
					TapToSpinObject.SetActive(false);
				}
				break;
			case DailySpinManager.DailySpinStates.WHEEL_SPINNING:
				// The first frame in this state finds the animator idle and starts it; later
				// frames wait for its completion flag, so one result is drawn per spin.
				if (wheelSpinAnimator.SpinAnimationComplete)
				{
					if (WheelStop != null) SFXPlayer.Instance.PlayClip (WheelStop);
					m_state = DailySpinManager.DailySpinStates.SHOW_SPIN_COMPLETE;
				}
				else if (ReadyToSpin() && !wheelSpinAnimator.SpinInProgress)
				{
					BeginSpinAnimation();
				}
				break;
			case DailySpinManager.DailySpinStates.SHOW_SPIN_COMPLETE:
				// m_spinResult is set when the spin starts, so reaching here without one restarts
				// the spin through Respin instead of showing an award.
				if (m_spinResult != null)
				{
					m_state = DailySpinManager.DailySpinStates.SHOW_AWARD;
					// Set true on entry so the award is shown once; ShowSpinResult runs on the
					// next frame and clears it.
					m_bSpinAwardPauseComplete = true;
				}
				else
				{
					Respin();
				}
				break;
			case DailySpinManager.DailySpinStates.SHOW_AWARD:
				if (m_bSpinAwardPauseComplete)
				{
					ShowSpinResult();
					m_bSpinAwardPauseComplete = false;
				}
				
				// Ending sends the wheel out, reports m_spinResult.WinAmount to
				// OnSpinCompleteEvent, then moves the wheel off screen and resets it.
				if (_bEndBlackjackSpinRequested)
				{
					BlackjackWheelSpinModel.ConfigKey = BlackJackGame.Instance.GetVariantInfo().wheelConfig.text;
					AdManager.Instance.ShowBannerAds();
					m_animator.SetTrigger("BJwheel_out");
					m_state = DailySpinManager.DailySpinStates.OFF;
					_bEndBlackjackSpinRequested = false;
					Debug.Log("Spin Result Chips to add: " + m_spinResult.WinAmount.ToString());
					OnSpinCompleteEvent(m_spinResult.WinAmount);
					ShowWheelFromControllerCall(false);
				}
				break;
				
			case DailySpinManager.DailySpinStates.RESETTING_WHEEL:
				// Clears every bool parameter and sets BoughtNewSpin only where the controller has
				// it. It then resets the animator and per-spin data, and MoveWheelOnScreen
				// switches the state to WHEEL_MOVING_IN, replacing the assignment below.
				transform.SetPosZ(-45f);

				foreach (AnimatorControllerParameter param in m_animator.parameters)
				{
					if (param.type == AnimatorControllerParameterType.Bool)
					{
						m_animator.SetBool(param.name, false);
					}
				}
				SetAnimationParameter("BoughtNewSpin", true);
				wheelSpinAnimator.Reset();
				m_lTotalSpinChipAward = 0;
				m_spinResult = null;
				m_bSpinAwardPauseComplete = false;
				_bRequestBeginSpin = false;
				_bEndBlackjackSpinRequested = false;
				m_state = DailySpinManager.DailySpinStates.RESETTING_WHEEL;

				MoveWheelOnScreen();
				break;
			}
		}
		
		private void SetAnimationParameter(string parameterKey, bool parameterValue)
		{
			// Checking first means a controller without the parameter is left alone.
			if (AnimatorHasBooleanParameter(m_animator, parameterKey))
			{
				m_animator.SetBool(parameterKey, parameterValue);
			}
		}
		
		public void Reset()
		{		
			// Clears all bool parameters before firing Init and returns the spin animator to its
			// starting pose. m_animator must already be fetched, which Start does before its own
			// call.
			foreach (AnimatorControllerParameter param in m_animator.parameters)
			{
				if (param.type == AnimatorControllerParameterType.Bool)
				{
					m_animator.SetBool(param.name, false);
				}
			}
			wheelSpinAnimator.Reset();

			TotalBonusAmountObject.GetComponent<Animator>().SetTrigger("PlayOutro");
			EndButton.SetActive(false);
			
			m_lTotalSpinChipAward = 0;
			m_spinResult = null;
			m_bSpinAwardPauseComplete = false;
			_bRequestBeginSpin = false;
			_bEndBlackjackSpinRequested = false;
			
			if (BlackjackWheelSpinModel.ConfigComplete)
			{
				m_state = DailySpinManager.DailySpinStates.OFF;
			}
			else
			{
				m_state = DailySpinManager.DailySpinStates.WAITING_FOR_CONFIG;
			}
			
			m_animator.SetTrigger("Init");
		}

		public bool AllowedToLaunchBigSpin()
		{
			return (SceneAllowed() 
			        && !PersistentObjects.Instance.GetIAPDialog().IsStoreShowing());
		}

		public bool SceneAllowed()
		{
			return (Application.loadedLevelName == "BlackJack" ||
			        Application.loadedLevelName == "wheel_test");
		}

		public void BeginSpin()
		{
			_bRequestBeginSpin = true;
		}
		
		public void EndSpin()
		{
			_bEndBlackjackSpinRequested = true;
		}
		
		private void SetSpinResult(BlackjackWheelSpinModel.BlackjackSpinResult result)
		{
			m_spinResult = result;
			m_lTotalSpinChipAward = m_spinResult.WinAmount;
		}
		
		private void ShowSpinResult()
		{
			TapToSpinObject.SetActive(false);
			// Invoke calls EndSpin by name after the delay, which raises the end request that the
			// SHOW_AWARD state waits on.
			Invoke("EndSpin", WaitForHideSecondsAfterSpin);
			
			TotalBonusAmountObject.GetComponent<Animator>().SetTrigger("PlayIntro");
			// "N0" groups thousands with no decimals under the current culture, so 12500 shows as
			// 12,500 in an English culture.
			TotalBonusAmountText.text = m_lTotalSpinChipAward.ToString("N0");
		}
		
		
		private void ShowWheelFromControllerCall(bool enable)
		{
            // After the off-screen branch, the state ends at OFF or WAITING_FOR_CONFIG, depending
            // on whether the config is complete.
            if(enable)
			{
			    MoveWheelOnScreen();
			}
			else
			{
	            transform.SetPosZ(-45f);
				transform.SetPosX(-45f);
				Reset();
            }
		}

		private void MoveWheelOnScreen()
		{
            if (AdManager.Instance != null)
            {
                AdManager.Instance.HideBannerAds();
            }

			m_animator.SetTrigger("BJwheel_in");
			m_state = DailySpinManager.DailySpinStates.WHEEL_MOVING_IN;
		}
		
		private void BeginSpinAnimation()
		{
			if (wheelSpinAnimator != null)
			{
				// The result is drawn before the animation starts so the animator can aim at the
				// winning wedge; its WinAmount also becomes the total shown in the award.
				SetSpinResult(BlackjackWheelSpinModel.GenerateSpinResult());
				wheelSpinAnimator.StartSpinAnimation (m_spinResult);
			}
		}
		
		private void Respin()
		{
			// Clears the wheel-complete parameter and sets respin where the controller has them,
			// then returns to spinning. Resetting the animator lets the next WHEEL_SPINNING frame
			// draw a new result.
			SetAnimationParameter("wheelSpinComplete", false);
			SetAnimationParameter("wheelRespin", true);
			m_state = DailySpinManager.DailySpinStates.WHEEL_SPINNING;

			wheelSpinAnimator.Reset();
			
		}
		
		private bool ReadyToSpin()
		{
			// Spinning waits for both the model's config and the animator's first wedge build.
			return (BlackjackWheelSpinModel.ConfigComplete && wheelSpinAnimator != null && wheelSpinAnimator.InitComplete);
		}
		
		private void StartSpinAwardPauseTimer()
		{
			if (m_spinAwardPauseTimer != null)
			{
				m_spinAwardPauseTimer.Stop();
				m_spinAwardPauseTimer.Dispose();
				m_spinAwardPauseTimer = null;
			}
			m_spinAwardPauseTimer = new Timer(m_dSpinAwardPauseTime);
			m_bSpinAwardPauseComplete = false;
			m_spinAwardPauseTimer.AutoReset = false;
			m_spinAwardPauseTimer.Elapsed += OnSpinAwardPauseTimerComplete;
			m_spinAwardPauseTimer.Start();
		}
		
		private void OnSpinAwardPauseTimerComplete(System.Object source, ElapsedEventArgs e)
		{
			m_bSpinAwardPauseComplete = true;
			m_spinAwardPauseTimer.Stop();
			m_spinAwardPauseTimer.Dispose();
			m_spinAwardPauseTimer = null;
		}
		
		private static bool AnimatorHasBooleanParameter(Animator animator, string parameterKey)
		{
			// Name and bool type must both match, so a parameter of that name with another type
			// does not count.
			foreach (AnimatorControllerParameter param in animator.parameters)
			{
				if (param.name == parameterKey && param.type == AnimatorControllerParameterType.Bool)
				{
					return true;
				}
			}
			return false;
		}

        public OnSpinComplete OnSpinCompleteEvent;
	}		
}
