/*
 * Runs the reward part of a level-up and lives across scene loads. When BeginLevelUpSequence
 * arrives, it makes the slot machine's CanvasGroup non-interactable, looks up that level's rewards
 * and dispatches one async command on LevelUpCommandBus for each kind of reward, then an
 * EndLevelUpSequence. When EndLevelUpSequence arrives, it makes the group interactable again. Both
 * listeners are registered in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using CallaZa;

public class LevelUpSequenceManager : MonoBehaviour
{
	/// <summary>
	/// Priority values passed with the reward commands in DispatchRewardCommands. They run from
	/// 9000 for chips down to -10000 for the closing EndLevelUpSequence, which has the lowest value
	/// of all.
	/// </summary>
	private static int CHIP_AWARD_PRIORITY = 9000;

	private static int FRIEND_BONUS_CHANGE_PRIORITY = 7000;

	private static int CHARM_UNLOCK_PRIORITY = 3000;

	private static int NEW_CHARMS_PRIORITY = 2000;

	private static int NEW_GAMES_PRIORITY = 1000;

	private static int COMPLETE_PRIORITY = -10000;

	private void Awake()
	{
		Object.DontDestroyOnLoad(base.gameObject);
	}

	private void OnEnable()
	{
		// The begin handler is registered with priority 1000 and the end handler with -1000.
		MessageSystem.LevelUpCommandBus.RegisterCommandListener(typeof(MessageSystem.BeginLevelUpSequence), OnDisplayLevelUpRewards, 1000);
		MessageSystem.LevelUpCommandBus.RegisterCommandListener(typeof(MessageSystem.EndLevelUpSequence), OnLevelUpComplete, -1000);
	}

	private void OnDisable()
	{
		MessageSystem.LevelUpCommandBus.RemoveCommandListener(typeof(MessageSystem.BeginLevelUpSequence), OnDisplayLevelUpRewards);
		MessageSystem.LevelUpCommandBus.RemoveCommandListener(typeof(MessageSystem.EndLevelUpSequence), OnLevelUpComplete);
	}

	/// <summary>
	/// Input is blocked before any reward command is dispatched. If no SlotBehavior or CanvasGroup
	/// is found, the rewards are still dispatched.
	/// </summary>
	private void OnDisplayLevelUpRewards(MessageSystem.BaseMessage m)
	{
		SlotBehavior slotBehavior = Object.FindObjectOfType<SlotBehavior>();
		if (slotBehavior != null)
		{
			CanvasGroup component = slotBehavior.gameObject.GetComponent<CanvasGroup>();
			if (component != null)
			{
				component.interactable = false;
			}
		}
		// The level is read only from a BeginLevelUpSequence. Any other message type dispatches
		// nothing, but its callback still runs.
		if (m is MessageSystem.BeginLevelUpSequence)
		{
			DispatchRewardCommands((m as MessageSystem.BeginLevelUpSequence).Level);
		}
		if (m.Callback != null)
		{
			m.Callback(null);
		}
	}

	private void DispatchRewardCommands(uint level)
	{
		// Each field of the returned LevelReward is tested separately, so a level can produce any
		// mix of the commands below.
		LevelReward rewardsForLevel = LevelRewardManager.GetRewardsForLevel((int)level);
		if (rewardsForLevel.ChipReward > 0)
		{
			MessageSystem.LevelUpCommandBus.DispatchAsyncCommand(new MessageSystem.AwardLevelUpChips(level, rewardsForLevel.ChipReward), CHIP_AWARD_PRIORITY);
		}
		if (rewardsForLevel.FriendBonus > 0)
		{
			MessageSystem.LevelUpCommandBus.DispatchAsyncCommand(new MessageSystem.FriendBonusChanged(level, rewardsForLevel.FriendBonus), FRIEND_BONUS_CHANGE_PRIORITY);
		}
		// Each unlocked game gets its own UnlockGames command. For example, two games give two
		// commands, both at priority 1000.
		for (int i = 0; i < rewardsForLevel.Games.Length; i++)
		{
			MessageSystem.LevelUpCommandBus.DispatchAsyncCommand(new MessageSystem.UnlockGames(level, rewardsForLevel.Games[i]), NEW_GAMES_PRIORITY);
		}
		// Charms and unlockable charm purchases each go out as a single command that carries the
		// whole array.
		if (rewardsForLevel.Charms.Length > 0)
		{
			MessageSystem.LevelUpCommandBus.DispatchAsyncCommand(new MessageSystem.AwardNewCharm(level, rewardsForLevel.Charms), NEW_CHARMS_PRIORITY);
		}
		if (rewardsForLevel.UnlockedCharms.Length > 0)
		{
			MessageSystem.LevelUpCommandBus.DispatchAsyncCommand(new MessageSystem.UnlockCharmPurchase(level, rewardsForLevel.UnlockedCharms), CHARM_UNLOCK_PRIORITY);
		}
		// EndLevelUpSequence is dispatched even when the level has no rewards, so the input
		// blocked in OnDisplayLevelUpRewards is released again.
		MessageSystem.LevelUpCommandBus.DispatchAsyncCommand(new MessageSystem.EndLevelUpSequence(level), COMPLETE_PRIORITY);
	}

	private void OnLevelUpComplete(MessageSystem.BaseMessage m)
	{
		SlotBehavior slotBehavior = Object.FindObjectOfType<SlotBehavior>();
		if (slotBehavior != null)
		{
			CanvasGroup component = slotBehavior.gameObject.GetComponent<CanvasGroup>();
			if (component != null)
			{
				component.interactable = true;
			}
		}
		m.Callback(null);
	}
}
