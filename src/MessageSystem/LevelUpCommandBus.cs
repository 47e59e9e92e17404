/*
 * Defines the level-up command bus and the commands sent over it. The bus's static methods forward
 * to a shared instance from BaseQueuedMessageBus, covering listener registration with a priority,
 * blocking dispatch and queued dispatch with a priority. Each command carries the player level and
 * an optional callback through LevelUpSequenceCommand, and the subclasses add the payload their
 * dialog shows.
 */
using System;
using UnityEngine;
using MessageSystem;

namespace MessageSystem {
	// this class is a bus specifically for LevelUp commands like
	// SHOW_LEVEL_UP, LEVEL_UP_CHIP_AWARD, LEVEL_UP_CHARM_AWARD, etc.
	public class LevelUpCommandBus : BaseQueuedMessageBus<LevelUpCommandBus> {
		
		public static void RegisterCommandListener(Type eventType, MessageListener listen, int priority) {
			Instance.RegisterMessageListener(eventType, listen, priority);
		}
		
		public static void RemoveCommandListener(Type eventType, MessageListener listen) {
			Instance.RemoveMessageListener(eventType, listen);
		}

	    public static void DispatchBlockingCommand(BaseCommand c) {
	        Instance.DispatchBlockingMessage(c);
	    }

        public static void DispatchAsyncCommand(BaseCommand c, int priority) {
            Instance.DispatchQueuedMessage(c, priority);
        }
	}

    /// <summary>
    /// ChipAward is the amount the chip dialog shows and grants.
    /// </summary>
    public class AwardLevelUpChips : LevelUpSequenceCommand {
		public int ChipAward;
        public AwardLevelUpChips(uint level, int chipAward, MessageCallback cb = null) : base(level, cb) {
            ChipAward = chipAward;
        }
    }

    /// <summary>
    /// The charm dialog shows only the first of NewCharms.
    /// </summary>
    public class AwardNewCharm : LevelUpSequenceCommand {
        public string[] NewCharms;
        public AwardNewCharm(uint level, string[] charms, MessageCallback cb = null) : base(level, cb) {
            NewCharms = charms;
        }
    }

    public class BeginLevelUpSequence : LevelUpSequenceCommand {
        public BeginLevelUpSequence(uint level, MessageCallback cb = null) : base(level, cb) { }
    }

    public class EndLevelUpSequence : LevelUpSequenceCommand {
        public EndLevelUpSequence(uint level, MessageCallback cb = null) : base(level, cb) { }
    }

    /// <summary>
    /// Routed to one of the social bonus dialogs by the asset manager.
    /// </summary>
    public class FriendBonusChanged : LevelUpSequenceCommand {
        public int NewFriendBonus;
        public FriendBonusChanged(uint level, int newBonus, MessageCallback cb = null) : base(level, cb) {
            NewFriendBonus = newBonus;
        }
    }

    /// <summary>
    /// The asset manager compares Level with 2 to choose the first-charm dialog.
    /// </summary>
    public class LevelUpSequenceCommand : BaseCommand {
        public uint Level;
        public LevelUpSequenceCommand(uint level, MessageCallback cb = null) : base(cb) {
            Level = level;
        }
    }

    public class UnlockCharmPurchase : LevelUpSequenceCommand {
        public string[] UnlockedCharms;
        public UnlockCharmPurchase(uint level, string[] charms, MessageCallback cb = null) : base(level, cb) {
            UnlockedCharms = charms;
        }
    }

    /// <summary>
    /// Holds one game name, passed to the new-game dialog.
    /// </summary>
    public class UnlockGames : LevelUpSequenceCommand {
        public string UnlockedGame;
        public UnlockGames(uint level, string game, MessageCallback cb = null) : base(level, cb) {
            UnlockedGame = game;
        }
    }
}
