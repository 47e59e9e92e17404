using TMPro;
using UnityEngine;
using static Host.Scenes;

namespace Host
{
	/// <summary>
	/// The big-spin prefab that LoadingScene makes (BigSpinManager keeps it across loads): its
	/// animator controller with the game's state behaviours, the wheel, the award texts, the
	/// calendar, the friends' pictures, the buy-spin offer and the daily watchers.
	/// </summary>
	public static class BigSpinPrefab
	{
		// the collection-out states, each taken on AwardCollected with its two bools
		static readonly string[] CollectionOut = { "BigSpinCollectionBonusOutWheelOut", "BigSpinCollectionBonusOut", "BigSpinCollectionWheelOut", "CollectionOutState" };

		// the states that Skip leaves for the award
		static readonly string[] Skippable = { "WheelSpinComplete", "AwardDisplayAnimation", "AwardDisplayCalendarIn", "CountTheDay", "AwardWeeklyReturn", "FacebookFriendFlyIn", "AwardSocialMedia", "FriendBonusAnimation", "MoveCalendarOut" };

		static readonly string[] Calendar = { "AwardDisplayCalendarIn", "CountTheDay", "AwardWeeklyReturn", "FacebookFriendFlyIn", "AwardSocialMedia", "FriendBonusAnimation" };

		public static GameObject Make()
		{
			// BigSpinDataModel adds this wheel to the configs it receives, as "testSpinConfig"
			Resources.Register("BigSpinTestConfig", new TextAsset(TestWheel));

			GameObject root = Engine.CreatePrefab("BigSpin");
			Animator animator = root.AddComponent<Animator>();
			animator.runtimeAnimatorController = Controller();
			WheelSpinAnimator wheelAnimator = root.AddComponent<WheelSpinAnimator>();
			BigSpinManager manager = root.AddComponent<BigSpinManager>();
			root.AddComponent<DailySpinWatcher>();
			root.AddComponent<DailyReturnWatcher>();
			GameObject catcher = Child(root, "InputCatcher");
			catcher.AddComponent<BoxCollider>();
			Set(manager, "InputCatcher", catcher);
			Set(manager, "FriendVanishAnchor", Child(root, "FriendVanishAnchor"));
			Set(manager, "BuyBigSpinPrefab", BuySpinOffer());

			// the wheel, its logo and buttons: shown while a spin is on
			GameObject wheel = Shown(Child(root, "Wheel"), animator, "Off", true);
			BigSpinLogoMediator logo = Child<BigSpinLogoMediator>(wheel, "Logo");
			Set(logo, "DailySpinLogo", Label(logo.gameObject, "DailySpinLogo", "Daily Spin"));
			Set(logo, "BigSpinLogo", Label(logo.gameObject, "BigSpinLogo", "Big Spin"));
			GameObject holder = Child(wheel, "WheelHolder");
			Set(wheelAnimator, "WheelHolder", holder);
			Set(wheelAnimator, "WedgePrefab", Wedge());
			Set(wheelAnimator, "MotionFlipper", Flipper<WheelFlipperMediator>(wheel, "MotionFlipper"));
			Set(wheelAnimator, "NoMotionFlipper", Flipper<WheelNoMotionFlipperMediator>(wheel, "NoMotionFlipper"));
			Fill(wheelAnimator);
			// a tap on the wheel sets TapToSpin (the bought wheels are spun by their purchase)
			GameObject tap = Label(wheel, "TapToSpin", "Tap to Spin");
			Button(tap, tap, "Tap");
			Set(tap.AddComponent<AnimatorTrigger>(), "target", animator);
			Set(tap.GetComponent<AnimatorTrigger>(), "trigger", BigSpinAnimationParameters.TAP_TO_SPIN_TRIGGER);
			ShownIn(tap, animator, "AnimateOnScreen").hiddenForType = (int)BigSpinTypes.BOUGHT_SPIN;
			GameObject skip = Label(wheel, "Skip", "Skip");
			Button(skip, root, "PlayerTriggerSkipToEnd");
			// while the wheel turns too: the award then follows as soon as it stops
			ShownIn(skip, animator, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Prepend(Skippable, "WheelSpinning")));

			// the award: the spin, the daily return and the friends' bonus, the total and Collect
			GameObject award = Child(wheel, "Award");
			ShownIn(award, animator, "AwardDisplayAnimation", "AwardDisplayCalendarIn", "CountTheDay", "AwardWeeklyReturn", "FacebookFriendFlyIn", "AwardSocialMedia", "FriendBonusAnimation", "MoveCalendarOut", "CollectionInState");
			Set(manager, "SpinAmountWonTextMesh", Child<TextMeshPro>(award, "SpinWin"));
			Set(manager, "WeelkyReturnAmountWonTextMesh", Child<TextMeshPro>(award, "DailyReturnBonus"));
			Set(manager, "FriendBonusTextMesh", Child<TextMeshPro>(award, "FriendBonus"));
			Set(manager, "TotalWinAmountTextMesh", Child<TextMeshPro>(award, "Total"));
			GameObject collect = Label(award, "Collect", "Collect");
			Button(collect, root, "CollectTotal");
			ShownIn(collect, animator, "CollectionInState");

			// the calendar: one cell a day, each showing that day's return bonus
			GameObject calendar = Child(wheel, "Calendar");
			calendar.AddComponent<BigSpinCalendarManager>();
			// its cells find the level's return bonuses once it first comes in
			ShownIn(calendar, animator, Calendar);
			for (int day = 1; day <= 5; day++)
			{
				GameObject cell = Child(calendar, "Day" + day);
				cell.AddComponent<TextMeshPro>();
				Set(cell.AddComponent<BigSpinDailyReturnValueMediator>(), "DayCount", (uint)day);
				cell.AddComponent<Animator>().runtimeAnimatorController = CalendarCell();
			}

			// the friends' pictures: shown only for friends (none without a Facebook login)
			GameObject friends = Child(wheel, "Friends");
			for (int i = 0; i < 3; i++)
			{
				GameObject friend = Child(friends, "ProfileAnimationContainer_" + i);
				friend.AddComponent<Animator>().runtimeAnimatorController = FriendPicture();
				friend.AddComponent<FacebookProfileAnimationContainerMediator>();
				friend.AddComponent<LinearTimedMotionController>();
				Child<tk2dSprite>(Child(friend, "facebookFrame"), "ProfileImage");
				friend.SetActive(false);
			}
			return root;
		}

		/// <summary>
		/// The big spin's controller: the states of BigSpinAnimationStateHashes with their
		/// behaviours, moving on the triggers and bools of BigSpinAnimationParameters.
		/// </summary>
		static AnimatorController Controller()
		{
			AnimatorController c = new AnimatorController();
			c.AddParameter(BigSpinAnimationParameters.BIG_SPIN_TYPE_INT, AnimatorControllerParameterType.Int);
			c.AddState("Off", 0.5f);
			c.AddState("AnimateOnScreen", 0.5f, new BigSpinAnimateOnScreenState());
			c.AddState("WheelSpinning", 0.5f, new BigSpinWheelSpinningState());
			c.AddState("WheelSpinComplete", 0.5f);
			c.AddState("AwardDisplayAnimation", 1f, new BigSpinAwardDisplayAnimation());
			c.AddState("AwardDisplayCalendarIn", 0.5f, new BigSpinAwardDisplayCalendarInState());
			c.AddState("CountTheDay", 0.5f, new BigSpinCountTheDayState());
			c.AddState("AwardWeeklyReturn", 1f, new BigSpinAwardWeeklyReturnState());
			c.AddState("FacebookFriendFlyIn", 0.5f, new BigSpinFacebookFriendState());
			c.AddState("AwardSocialMedia", 0.5f, new BigSpinAwardSocialMediaState());
			c.AddState("FriendBonusAnimation", 0.5f);
			c.AddState("MoveCalendarOut", 0.5f);
			c.AddState("CollectionInState", 0.5f, new BigSpinCollectionState());
			foreach (string state in CollectionOut)
			{
				c.AddState(state, 0.5f);
				c.AddExitTransition(state, "AnimateOffScreen");
			}
			c.AddState("AnimateOffScreen", 0.5f, new BigSpinAnimateOffScreenState());
			c.AddState("BuySpinCancelled", 0.5f);

			c.AddTransition("Off", "AnimateOnScreen", Trigger(BigSpinAnimationParameters.START_BIG_SPIN_TRIGGER));
			c.AddTransition("AnimateOnScreen", "WheelSpinning", Trigger(BigSpinAnimationParameters.TAP_TO_SPIN_TRIGGER));
			c.AddTransition("AnimateOnScreen", "BuySpinCancelled", Trigger(BigSpinAnimationParameters.PURCHASE_SPIN_CANCELLED_TRIGGER));
			c.AddExitTransition("BuySpinCancelled", "AnimateOffScreen");
			c.AddTransition("WheelSpinning", "WheelSpinComplete", Trigger(BigSpinAnimationParameters.WHEEL_SPIN_COMPLETE_TRIGGER));
			foreach (string state in Skippable)
			{
				c.AddTransition(state, "CollectionInState", AnimatorCondition.Bool(BigSpinAnimationParameters.PLAYER_TRIGGERED_SKIP_TO_END_BOOL, true));
			}
			c.AddExitTransition("WheelSpinComplete", "AwardDisplayAnimation");
			// the daily spin goes on to the calendar, the others to the collection
			c.AddExitTransition("AwardDisplayAnimation", "AwardDisplayCalendarIn", 1f, AnimatorCondition.Int(BigSpinAnimationParameters.BIG_SPIN_TYPE_INT, (int)BigSpinTypes.DAILY_SPIN));
			c.AddExitTransition("AwardDisplayAnimation", "CollectionInState");
			c.AddExitTransition("AwardDisplayCalendarIn", "CountTheDay");
			c.AddTransition("CountTheDay", "AwardWeeklyReturn", Trigger(BigSpinAnimationParameters.DAY_COUNT_COMPLETE_TRIGGER));
			c.AddExitTransition("AwardWeeklyReturn", "FacebookFriendFlyIn");
			c.AddTransition("FacebookFriendFlyIn", "AwardSocialMedia", Trigger(BigSpinAnimationParameters.FACEBOOK_FRIEND_FLY_IN_COMPLETE_TRIGGER));
			c.AddTransition("AwardSocialMedia", "FriendBonusAnimation", Trigger(BigSpinAnimationParameters.AWARD_SOCIAL_MEDIA_COMPLETE_TRIGGER));
			c.AddExitTransition("FriendBonusAnimation", "MoveCalendarOut");
			c.AddExitTransition("MoveCalendarOut", "CollectionInState");
			// Collect: the bools say whether the wheel and the bonus display still have to leave
			for (int i = 0; i < CollectionOut.Length; i++)
			{
				c.AddTransition("CollectionInState", CollectionOut[i], Trigger(BigSpinAnimationParameters.AWARD_COLLECTED_TRIGGER),
					AnimatorCondition.Bool(BigSpinAnimationParameters.COLLECTION_MOVE_WHEEL_OUT_BOOL, i == 0 || i == 2),
					AnimatorCondition.Bool(BigSpinAnimationParameters.COLLECTION_MOVE_BONUS_OUT_BOOL, i < 2));
			}
			c.AddExitTransition("AnimateOffScreen", "Off");
			return c;
		}

		static AnimatorCondition Trigger(string name)
		{
			return AnimatorCondition.Trigger(name);
		}

		// a calendar cell: dim until counted (BigSpinCountTheDayState), today's cell its own way
		static AnimatorController CalendarCell()
		{
			AnimatorController c = Scenes.Controller(0.25f, "CalendarDim", "CalendarCounted", "CalendarToday");
			c.AddTransition("CalendarDim", "CalendarToday", AnimatorCondition.Trigger("StartAnimation"), AnimatorCondition.Bool("IsToday", true));
			c.AddTransition("CalendarDim", "CalendarCounted", AnimatorCondition.Trigger("StartAnimation"));
			c.AddTransition("CalendarCounted", "CalendarDim", AnimatorCondition.Trigger("AnimationComplete"));
			c.AddTransition("CalendarToday", "CalendarDim", AnimatorCondition.Trigger("AnimationComplete"));
			return c;
		}

		// a friend's picture container (BigSpinFacebookFriendState, the motion controller)
		static AnimatorController FriendPicture()
		{
			AnimatorController c = Scenes.Controller(0.5f, "facebookContainer_idle", "facebookContainer_In", "facebookContainer_Out");
			c.AddTransition("facebookContainer_idle", "facebookContainer_In", AnimatorCondition.Trigger("AnimatorIn"));
			c.AddTransition("facebookContainer_In", "facebookContainer_Out", AnimatorCondition.Trigger("AnimatorOut"));
			c.AddExitTransition("facebookContainer_Out", "facebookContainer_idle");
			return c;
		}

		// a wedge: its background, its chip text and the peg that SetPegs copies
		static GameObject Wedge()
		{
			GameObject wedge = Engine.CreatePrefab("Wedge");
			SpinWheelWedgeMediator mediator = wedge.AddComponent<SpinWheelWedgeMediator>();
			AnimatorController c = Scenes.Controller(1f, "Idle", "Won");
			c.AddTransition("Idle", "Won", AnimatorCondition.Trigger("WedgeWon"));
			c.AddTransition("Won", "Idle", AnimatorCondition.Trigger("WinAnimationComplete"));
			wedge.AddComponent<Animator>().runtimeAnimatorController = c;
			Set(mediator, "m_backgroundSprite", Child<tk2dSprite>(wedge, "Background"));
			Set(mediator, "m_wedgeText", Child<TextMeshPro>(wedge, "Chips"));
			tk2dSprite peg = Child<tk2dSprite>(wedge, "Peg");
			peg.gameObject.AddComponent<CircleCollider2D>().radius = 8f;
			Set(mediator, "m_peg", peg);
			return wedge;
		}

		// a flipper at the top of the wheel, its sprite's collider meeting the pegs
		static GameObject Flipper<T>(GameObject wheel, string name) where T : Component
		{
			GameObject go = Child(wheel, name);
			T flipper = go.AddComponent<T>();
			tk2dSprite sprite = Child<tk2dSprite>(go, "Flipper");
			sprite.transform.localPosition = new Vector3(0f, 330f, 0f);
			sprite.gameObject.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-5f, -20f), new Vector2(5f, -20f), new Vector2(0f, 20f) };
			Set(flipper, "m_flipperSprite", sprite);
			if (flipper is WheelFlipperMediator)
			{
				((WheelFlipperMediator)(Component)flipper).WheelTicks = new System.Collections.Generic.List<AudioClip>();
			}
			Fill(flipper);
			return go;
		}

		/// <summary>
		/// The offer to buy a spin (BuySpinMediator): slides in over a bought wheel; Buy buys the
		/// spin, No Thanks cancels the offer.
		/// </summary>
		static GameObject BuySpinOffer()
		{
			GameObject offer = Engine.CreatePrefab("BuySpin");
			AnimatorController c = Scenes.Controller(0.5f, "BuySpinOff", "BuySpinIn", "BuySpinOut");
			c.AddTransition("BuySpinOff", "BuySpinIn", AnimatorCondition.Trigger(BuySpinAnimationParameters.BUY_SPIN_IN_TRIGGER));
			c.AddTransition("BuySpinIn", "BuySpinOut", AnimatorCondition.Trigger(BuySpinAnimationParameters.BUY_SPIN_OUT_TRIGGER));
			c.AddTransition("BuySpinOut", "BuySpinOff", AnimatorCondition.Trigger(BuySpinAnimationParameters.BUY_SPIN_OFF_TRIGGER));
			Animator animator = offer.AddComponent<Animator>();
			animator.runtimeAnimatorController = c;
			offer.AddComponent<BuySpinMediator>();
			GameObject buttons = Child(offer, "Offer");
			ShownIn(buttons, animator, "BuySpinIn");
			Child<TextMeshPro>(buttons, "Title").text = "Buy a Big Spin?";
			GameObject buy = Child(buttons, "BuyButton");
			Child<TextMeshPro>(buy, "Label").text = "Buy";
			Button(buy, offer, "ConfirmPurchase");
			GameObject cancel = Child(buttons, "CancelButton");
			Child<TextMeshPro>(cancel, "Label").text = "No Thanks";
			Button(cancel, offer, "CancelPurchaseButtonPressed");
			return offer;
		}

		/// <summary>
		/// PersistentObjects' BuyBigSpinPrefab: a dialog offering a big spin (BuyBigSpinDialog).
		/// </summary>
		public static GameObject BuyBigSpinDialog()
		{
			GameObject dialog = Engine.CreatePrefab("BuyBigSpinDialog");
			dialog.AddComponent<BuyBigSpinDialog>();
			Child<TextMeshPro>(dialog, "Title").text = "Buy a Big Spin?";
			Button(Child<TextMeshPro>(dialog, "PurchaseButton").gameObject, dialog, "PurchaseBigSpin").GetComponent<TextMeshPro>().text = "Buy";
			Button(Child<TextMeshPro>(dialog, "CloseButton").gameObject, dialog, "CloseBuyDialog").GetComponent<TextMeshPro>().text = "Close";
			return dialog;
		}

		static ShownInStates ShownIn(GameObject go, Animator animator, params string[] states)
		{
			GameObject parent = go.transform.parent.gameObject;
			if (parent.GetComponent<ShownInStates.Refresher>() == null)
			{
				parent.AddComponent<ShownInStates.Refresher>();
			}
			ShownInStates shown = go.AddComponent<ShownInStates>();
			Set(shown, "animator", animator);
			Set(shown, "states", states);
			// hidden until its animator's state shows it
			go.SetActive(false);
			return shown;
		}

		// shown in every state but the given one
		static GameObject Shown(GameObject go, Animator animator, string state, bool allBut)
		{
			ShownInStates shown = ShownIn(go, animator, state);
			shown.allBut = allBut;
			return go;
		}

		// the test wheel (BigSpinConfigIDs.CONFIG_TEST), a wheel config like sc-dailyspinconfig's
		const string TestWheel = "{\"animationType\":\"boughtSpin\",\"flipperType\":\"noMotion\",\"segmentCount\":4,"
			+ "\"animation\":[{\"type\":\"rotateForDuration\",\"speed\":360.0,\"duration\":1000,\"clockwise\":true},"
			+ "{\"type\":\"rotateToTarget\",\"speed\":360.0,\"duration\":1000,\"targetType\":\"end\",\"targetValue\":0.0,\"rotationOffset\":0.0,\"clockwise\":true}],"
			+ "\"wedges\":[{\"backgroundSpriteName\":\"wedge_red\",\"chipAward\":100,\"chipAwardText\":\"100\",\"respinAward\":0,\"segmentCount\":2,\"weight\":1},"
			+ "{\"backgroundSpriteName\":\"wedge_blue\",\"chipAward\":200,\"chipAwardText\":\"200\",\"respinAward\":0,\"segmentCount\":2,\"weight\":1}]}";
	}

	/// <summary>
	/// Stands in for a button whose click event calls Animator.SetTrigger in the prefab.
	/// </summary>
	public class AnimatorTrigger : MonoBehaviour
	{
		[SerializeField] Animator target;
		[SerializeField] string trigger;

		void Tap()
		{
			target.SetTrigger(trigger);
		}
	}

	/// <summary>
	/// Stands in for the clips that bring parts of the big spin on and off screen: the object is
	/// active only while the animator is in one of the named states (or in none of them).
	/// </summary>
	public class ShownInStates : MonoBehaviour
	{
		[SerializeField] Animator animator;
		[SerializeField] string[] states;
		public bool allBut;
		public int hiddenForType = -1;

		internal void Refresh()
		{
			int hash = animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
			bool inState = System.Array.Exists(states, s => Animator.StringToHash(s) == hash);
			bool shown = inState != allBut && (hiddenForType < 0 || animator.GetInteger(BigSpinAnimationParameters.BIG_SPIN_TYPE_INT) != hiddenForType);
			if (gameObject.activeSelf != shown)
			{
				gameObject.SetActive(shown);
			}
		}

		/// <summary>On the parent, so that it runs while the child is hidden: refreshes the
		/// ShownInStates of its children each frame.</summary>
		public class Refresher : MonoBehaviour
		{
			void LateUpdate()
			{
				foreach (Transform child in transform)
				{
					ShownInStates shown = child.GetComponent<ShownInStates>();
					if (shown != null)
					{
						shown.Refresh();
					}
				}
			}
		}
	}
}
