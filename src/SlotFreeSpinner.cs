/*
 * Runs queued free spins. Update starts a spin whenever the slot is ready, spins remain and play
 * is not paused, showing the overlay and keeping the screen awake. Once the count reaches zero and
 * the last spin has settled, it hides the overlay, grants bonus-end experience, dispatches a
 * bet-complete event and restores screen sleep. Adding spins, or a win cycle while spins remain,
 * cuts the win display short so the next spin can start.
 */
using UnityEngine;
using Utils;

public class SlotFreeSpinner : MonoBehaviour 
{
	[SerializeField] private GameObject FreespinOverlay;
	[SerializeField] private TextContainer SpinsRemainingLabel;

	private uint _freeSpinCount;
	private bool spinsPaused;
	private const string SpinsTemplate = "{0}";

	private uint FreeSpinCount
	{
		get { return _freeSpinCount; }
		set
		{
			// The label is rewritten only when the count actually changes.
			if (value != _freeSpinCount)
			{
				_freeSpinCount = value;
				SpinsRemainingLabel.SetText(string.Format(SpinsTemplate, _freeSpinCount));
			}
		}
	}

	bool spinning = false;

	public void AddFreeSpins(uint spins)
	{
		FreeSpinCount += spins;
		// Returning to ready during win playback lets the next Update start a spin right away.
		if(Slot.Instance.state == SlotState.playingwins)
		{
			Slot.Instance.setState(SlotState.ready);
			Slot.Instance.refs.wins.reset();
		}
	}
	
	public void OnEnable()
	{
		Slot.OnWinDisplayedCycle += OnSlotWinCycle;
	}
	
	public void OnDisable()
	{
		Slot.OnWinDisplayedCycle -= OnSlotWinCycle;
	}

	private void OnSlotWinCycle(int count)
	{
		if(Slot.Instance.state == SlotState.playingwins && FreeSpinCount > 0)
		{
			Slot.Instance.setState(SlotState.ready);
			Slot.Instance.refs.wins.reset();
		}
	}

	public void SlamReels()
	{
		if(Slot.Instance.state == SlotState.spinning)
		{
			// Spinning again while reels move stops them early. Otherwise the call skips the
			// current win display.
			Slot.Instance.spin(true);
		}else
		{
			OnSlotWinCycle(0);
		}
	}

	void Update()
	{
		if(Slot.Instance == null)
		{
			Debug.LogError("SLOT IS NULL");
			return;
		}
		// Each frame that finds the slot ready consumes one spin, so spins run back to back.
		if(!spinsPaused && (Slot.Instance.state == SlotState.ready) && FreeSpinCount > 0)
		{
			spinning = true;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			FreespinOverlay.SetActive(true);
			Slot.Instance.FreeSpinInProgress = true;
			FreeSpinCount--;
			Slot.Instance.spin(true);
		}else if(spinning && (Slot.Instance.state == SlotState.playingwins || Slot.Instance.state == SlotState.ready))
		{
			// The count is unsigned, so this is true only at zero.
			if(FreeSpinCount <= 0)
			{
				spinning = false;
				SFXPlayer.Instance.PlayClip(BonusGameSounds.Instance.GetBonusEndSound());
				FreespinOverlay.SetActive(false);
				Slot.Instance.FreeSpinInProgress = false;
				ExpManager.AddExp(ExpManager.EXP_AMOUNT.SL_BONUS_END, FreespinOverlay.transform.position);
				MessageSystem.GameEventBus.DispatchAsyncEvent(new MessageSystem.BetCompleteEvent());
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
			}
		}
	}
	public void PauseFreespins(bool pause)
	{
		spinsPaused = pause;
	}

	public void beginAutospin(int spins)
	{
	}
}
