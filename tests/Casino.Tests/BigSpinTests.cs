using System;
using System.Globalization;
using UnityEngine;
using Xunit;
using static Casino.Tests.Player;

namespace Casino.Tests
{
	/// <summary>
	/// Issue 9: the daily big spin, the first-play spin and buying a spin, from the host's start.
	/// </summary>
	public class BigSpinTests : GameTest
	{
		const string Wheel = "BigSpin(Clone)/Wheel";
		const string TapToSpin = Wheel + "/TapToSpin";
		const string Award = Wheel + "/Award";
		const string Collect = Award + "/Collect";
		const string Offer = "BuySpin(Clone)/Offer";

		public BigSpinTests()
		{
			Environment.SetEnvironmentVariable("CASINO_SEED", "9");
		}

		// a player whose first play is done and whose last daily spin, saved as the game saves
		// it, was a day and an hour ago, started again
		static void StartWithDailyDue()
		{
			FirstPlay();
			DailySpinDue();
			NewStart();
		}

		static string State
		{
			get { return BigSpinAnimationStateHashes.GetStateFromHash(BigSpinManager.Animator.GetCurrentAnimatorStateInfo(0).shortNameHash); }
		}

		// the wheel on screen, waiting for a tap
		static bool OnScreen()
		{
			return Visible(TapToSpin);
		}

		// taps the wheel, waits for the award's Collect; returns the wedge the wheel stopped on
		static GameObject SpinToCollect()
		{
			Click(TapToSpin);
			FramesUntil(() => Visible(Collect), "the award's Collect");
			GameObject won = null;
			foreach (Transform wedge in Host.Game.Find(Wheel + "/WheelHolder").transform)
			{
				if (wedge.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash("Won"))
				{
					Assert.Null(won);
					won = wedge.gameObject;
				}
			}
			Assert.NotNull(won);
			return won;
		}

		// the wedge under the flipper (at the top of the wheel): the one whose centre the wheel's turn brought to 0
		static void AssertStoppedOn(GameObject wedge)
		{
			float turn = 360f - Host.Game.Find(Wheel + "/WheelHolder").transform.localRotation.eulerAngles.z;
			float centre = wedge.GetComponent<SpinWheelWedgeMediator>().RotationAroundWheel;
			float off = ((turn - centre) % 360f + 540f) % 360f - 180f;
			Assert.True(Math.Abs(off) < 1f, "wheel at " + turn + ", won wedge at " + centre);
		}

		[Fact]
		public void DailySpin_24HoursAfterTheLast_PaysSpinAndReturnBonus_ThenNotAgainWithin24Hours()
		{
			StartWithDailyDue();
			FramesUntil(OnScreen, "the daily spin on screen");
			// the lobby waits behind the spin
			Assert.False(InLobby);
			Assert.True(Visible(Wheel + "/Logo/DailySpinLogo"));
			Assert.Equal(4, Host.Game.Find(Wheel + "/WheelHolder").transform.childCount);
			long chips = PersistentDataManager.GetChips();

			GameObject won = SpinToCollect();
			AssertStoppedOn(won);
			string prize = Host.Game.Texts(won.transform.Find("Chips").gameObject)[0];
			Assert.Equal(prize, Text(Award + "/SpinWin"));
			// the first day of the streak: level 1's return bonus
			Assert.Equal("500", Text(Award + "/DailyReturnBonus"));
			Assert.Equal("0", Text(Award + "/FriendBonus"));
			int total = int.Parse(prize.Replace(",", "")) + 500;
			Assert.Equal(total.ToString("N0"), Text(Award + "/Total"));

			Click(Collect);
			FramesUntil(() => InLobby, "the lobby after the spin");
			Assert.Equal(chips + total, PersistentDataManager.GetChips());
			Assert.False(Visible(Wheel));
			Assert.Equal("Off", State);
			string saved = PersistentDataManager.GetBlobString(SaveDataKeys.BlobID, SaveDataKeys.lastRewardKey, null);
			Assert.True((DateTime.UtcNow - DateTime.Parse(saved)).TotalMinutes < 5, saved);
			Assert.Equal(0, Engine.ExceptionCount);

			NewStart();
			FramesUntil(() => InLobby, "the lobby with no spin due");
			Assert.False(Visible(Wheel));
			Assert.Equal(0, Engine.ExceptionCount);

			// again on a device whose culture (and calendar) has changed since the spin
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("th-TH");
			try
			{
				NewStart();
				FramesUntil(() => InLobby, "the lobby with no spin due, in another culture");
				Assert.False(Visible(Wheel));
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void DailySpin_SkipJumpsToTheAward()
		{
			StartWithDailyDue();
			FramesUntil(OnScreen, "the daily spin on screen");
			long chips = PersistentDataManager.GetChips();
			Click(TapToSpin);
			Frames(10);
			Click(Wheel + "/Skip");
			FramesUntil(() => Visible(Collect), "the award's Collect");
			// the calendar never came in
			Assert.NotNull(Host.Game.Find(Wheel + "/Calendar"));
			Assert.Empty(BigSpinDataModel.CalendarAnims);
			int total = BigSpinDataModel.TotalWinAmount;
			Assert.Equal(total.ToString("N0"), Text(Award + "/Total"));
			Click(Collect);
			FramesUntil(() => InLobby, "the lobby after the spin");
			Assert.Equal(chips + total, PersistentDataManager.GetChips());
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void BuySpin_OfferAfterASpin_UnpaidOrCancelledClearsIt_AGrantedSpinPlaysNext()
		{
			StartWithDailyDue();
			FramesUntil(OnScreen, "the daily spin on screen");
			SpinToCollect();
			Click(Collect);
			FramesUntil(() => InLobby, "the lobby after the spin");
			long chips = PersistentDataManager.GetChips();

			// the offer (the lobby's "dailyspin" deeplink): Buy ends unpaid, No Thanks cancels
			foreach (string button in new[] { "BuyButton", "CancelButton" })
			{
				Deeplinking.Open("dailyspin");
				FramesUntil(() => Visible(Offer), "the buy-spin offer");
				Assert.True(Visible(Wheel + "/Logo/BigSpinLogo"));
				Assert.False(Visible(TapToSpin));
				Click(Offer + "/" + button);
				FramesUntil(() => BigSpinDataModel.BigSpinIsOff && !Visible(Offer) && !Visible(Wheel), "the offer gone after " + button);
				Assert.False(BigSpinDataModel.DisplaySpinPurchaseOption);
				Assert.False(BigSpinDataModel.BoughtSpinAvailable);
				Assert.Equal(chips, PersistentDataManager.GetChips());
			}

			// a granted spin is kept and plays next, without a tap
			Deeplinking.Open("grantspins_1");
			Assert.Equal(BigSpinConfigIDs.CONFIG_BOUGHT_1 + "\n", PersistentDataManager.GetBlobString(SaveDataKeys.BlobID, SaveDataKeys.savedBoughtSpins, null));
			FramesUntil(() => Visible(Collect), "the bought spin's Collect");
			Assert.Equal(8, Host.Game.Find(Wheel + "/WheelHolder").transform.childCount);
			int prize = BigSpinDataModel.SpinWinAmount;
			Assert.Equal(prize, BigSpinDataModel.TotalWinAmount);
			Click(Collect);
			FramesUntil(() => BigSpinDataModel.BigSpinIsOff && !Visible(Wheel), "the bought spin gone");
			Assert.Equal(chips + prize, PersistentDataManager.GetChips());
			Assert.Equal("", PersistentDataManager.GetBlobString(SaveDataKeys.BlobID, SaveDataKeys.savedBoughtSpins, null));
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void FirstPlaySpin_BeforeTheIntro_SetsBigSpinComplete()
		{
			Host.Game.Boot();
			FramesUntil(OnScreen, "the first-play spin on screen");
			Assert.True(Visible(Wheel + "/Logo/DailySpinLogo"));
			Assert.Equal(BigSpinTypes.FTUE_SPIN, BigSpinDataModel.BigSpinType);
			long chips = PersistentDataManager.GetChips();
			SpinToCollect();
			Assert.Equal("10,000", Text(Award + "/SpinWin"));
			Assert.Equal(PersistentDataManager.FTUEStates.BIG_SPIN_COMPLETE, PersistentDataManager.GetFTUEState());
			Click(Collect);
			FramesUntil(() => Visible(LetsPlay), "the welcome popup after the spin");
			Assert.Equal(chips + 10000, PersistentDataManager.GetChips());
			Assert.False(BigSpinDataModel.DoFTUESpin);
			Assert.Equal(0, Engine.ExceptionCount);
		}

		[Fact]
		public void BoughtSpins_TwoWedgesThenEight_WithTheFlipperThatDoesNotMove()
		{
			StartToLobby();
			long chips = PersistentDataManager.GetChips();
			// the bought wheel configured with the no-motion flipper that the test wheel has
			((System.Collections.Generic.Dictionary<string, object>)BigSpinDataModel.WheelConfigs[BigSpinConfigIDs.CONFIG_BOUGHT_1])["flipperType"] = "noMotion";
			BigSpinDataModel.AddBoughtSpin(BigSpinConfigIDs.CONFIG_BOUGHT_1);
			BigSpinDataModel.AddBoughtSpin(BigSpinConfigIDs.CONFIG_TEST, true);
			int total = 0;
			foreach (int wedges in new[] { 2, 8 })
			{
				FramesUntil(() => Visible(Collect), "the bought spin's Collect");
				Assert.Equal(wedges, Host.Game.Find(Wheel + "/WheelHolder").transform.childCount);
				total += BigSpinDataModel.TotalWinAmount;
				Click(Collect);
				FramesUntil(() => BigSpinDataModel.BigSpinIsOff, "the bought spin over");
			}
			Assert.Equal(chips + total, PersistentDataManager.GetChips());
			Assert.Equal(0, Engine.ExceptionCount);
		}

		static WheelAnimation Anim(string json)
		{
			return WheelAnimFactory.CreateAnim((System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(json), new BigSpinResult());
		}

		[Fact]
		public void WheelAnimations_EaseOutSlowsTheWheel_AndAnOvershotTargetIsReachedTurningOn()
		{
			// an ease-out over a second: fast at first, slow at the end
			WheelAnimation ease = Anim("{\"type\":\"interpolateRotateForDuration\",\"speedInitial\":0.0,\"speedFinal\":720.0,\"duration\":1000,\"interpolationType\":\"quadraticEaseOut\",\"clockwise\":true}");
			float first = ease.Update(16, 0f), last = 0f;
			while (!ease.Complete())
			{
				last = ease.Update(16, 0f);
			}
			Assert.True(Math.Abs(first) > 10 * Math.Abs(last), first + " then " + last);

			// turning clockwise to 90 degrees: a wheel found past the target turns on round to it
			WheelAnimation toTarget = Anim("{\"type\":\"interpolateRotateToTarget\",\"speedInitial\":720.0,\"speedFinal\":60.0,\"duration\":1000,\"targetType\":\"degrees\",\"targetValue\":90.0,\"rotationOffset\":0.0,\"interpolationType\":\"linearEaseOut\",\"clockwise\":true}");
			toTarget.Update(16, 0f);
			toTarget.Update(16, 10f);
			float step = toTarget.Update(16, 95f);
			Assert.True(toTarget.Complete());
			// the wheel's rotation grows by the negative of each step (WheelSpinAnimator)
			Assert.Equal(90f, ((95f - step) % 360f + 360f) % 360f, 1);
		}

		// plays an animation as WheelSpinAnimator does, 16 ms a frame, with no jump of a frame; the
		// rotation it stops on
		static float Play(WheelAnimation anim, float rotation)
		{
			for (int frame = 0; !anim.Complete(); frame++)
			{
				Assert.True(frame < 1000, "still turning at " + rotation);
				float step = anim.Update(16, rotation);
				Assert.True(Math.Abs(step) < 30f, "a step of " + step + " at " + rotation);
				rotation = ((rotation - step) % 360f + 360f) % 360f;
			}
			return rotation;
		}

		[Fact]
		public void WheelAnimations_WithoutDurationOrInterpolation_TakeTheDefaults_AndACurrentTargetPast360IsReached()
		{
			Play(Anim("{\"type\":\"rotateForDuration\",\"speed\":360.0}"), 0f);
			Play(Anim("{\"type\":\"interpolateRotateForDuration\",\"speedFinal\":360.0,\"interpolationType\":\"linearEaseIn\"}"), 0f);
			// 90 past a wheel at 300: it stops at 30
			foreach (string type in new[] { "rotateToTarget", "interpolateRotateToTarget", "EaseOutToTarget" })
			{
				WheelAnimation anim = Anim("{\"type\":\"" + type + "\",\"speed\":360.0,\"targetType\":\"current\",\"rotationOffset\":90.0}");
				Assert.Equal(30f, Play(anim, 300f), 0);
			}
		}
	}
}