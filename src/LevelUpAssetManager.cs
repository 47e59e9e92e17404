/*
 * Turns each level-up command on the bus into an on-screen dialog. While enabled it listens for
 * seven command types, and each handler instantiates the matching dialog prefab as a child of this
 * object and hands it the command. A begin command also spawns a shade object. The end command
 * destroys that shade and calls the command's callback itself, since no dialog is shown for it.
 * Dialogs receive the message so they can invoke its callback when dismissed.
 */
using UnityEngine;
using MessageSystem;

// On its own object in the prefab, this class handles all the level up dialog messages
// the prefab is never an active object unless we are doing level up
// the methods that handle the messages will instantiate prefabs associated to their level up dialog

public class LevelUpAssetManager : MonoBehaviour {
    [SerializeField] LevelUpChipReward AwardChipsPrefab;
	[SerializeField] LevelUpInitialDialog StartLevelUpPrefab;
	[SerializeField] GameObject LevelUpShadePrefab;
	GameObject LevelUpShade;
	[SerializeField] LevelUpNewCharmUnlocked NewCharmUnlockedPrefab;
    [SerializeField] LevelUpNewCharm NewCharmPrefab;
    [SerializeField] LevelUpNewGame NewGamePrefab;
    [SerializeField] LevelUpSocialBonus SocialBonusPrefab;
	[SerializeField] LevelUpSocialBonusLogin SocialBonusLoginPrefab;
	[SerializeField] LevelUpNewCharm FirstCharmPrefab;

	/// <summary>
	/// Listeners are added here and removed in OnDisable with the same delegates, so the handlers
	/// run only while this object is active; each is registered with priority 1.
	/// </summary>
	void OnEnable() {
		LevelUpCommandBus.RegisterCommandListener(typeof(AwardLevelUpChips), OnAwardLevelUpChips, 1);
		
		LevelUpCommandBus.RegisterCommandListener(typeof(BeginLevelUpSequence), OnBeginLevelUpSequence, 1);
		
		LevelUpCommandBus.RegisterCommandListener(typeof(EndLevelUpSequence), OnEndLevelUpSequence, 1);
		
		LevelUpCommandBus.RegisterCommandListener(typeof(AwardNewCharm), OnAwardNewCharm, 1);
		
		LevelUpCommandBus.RegisterCommandListener(typeof(FriendBonusChanged), OnSocialBonus, 1);
		
        LevelUpCommandBus.RegisterCommandListener(typeof(UnlockCharmPurchase), OnUnlockCharm, 1);
		
        LevelUpCommandBus.RegisterCommandListener(typeof(UnlockGames), OnUnlockGames, 1);
	}

	void OnDisable() {
		LevelUpCommandBus.RemoveCommandListener(typeof(AwardLevelUpChips), OnAwardLevelUpChips);
		
		LevelUpCommandBus.RemoveCommandListener(typeof(BeginLevelUpSequence), OnBeginLevelUpSequence);
		
		LevelUpCommandBus.RemoveCommandListener(typeof(EndLevelUpSequence), OnEndLevelUpSequence);
		
		LevelUpCommandBus.RemoveCommandListener(typeof(AwardNewCharm), OnAwardNewCharm);
		
		LevelUpCommandBus.RemoveCommandListener(typeof(FriendBonusChanged), OnSocialBonus);
		
		LevelUpCommandBus.RemoveCommandListener(typeof(UnlockCharmPurchase), OnUnlockCharm);
		
		LevelUpCommandBus.RemoveCommandListener(typeof(UnlockGames), OnUnlockGames);
	}

	void OnAwardLevelUpChips(BaseMessage m) {
        InstantiateDialog(AwardChipsPrefab, m);
	}

	void OnAwardNewCharm(BaseMessage m) {
		var msg = m as LevelUpSequenceCommand;
		// A charm award at level 2 uses the separate first-charm prefab; a message that is not a
		// LevelUpSequenceCommand falls through to the regular charm prefab.
		if (null != msg && 2 == msg.Level) {
			InstantiateDialog(FirstCharmPrefab, m);
		}
		else {
		    InstantiateDialog(NewCharmPrefab, m);
		}
	}

	void OnSocialBonus(BaseMessage m) {
		// Players logged in through Facebook get the social bonus dialog; everyone else, including
		// when Facebook is off, gets the login variant.
		if(FacebookManager.UseFacebook && PersistentDataManager.LoginPreference == LOGIN_TYPE.FACEBOOK_LOGIN) {
			InstantiateDialog(SocialBonusPrefab, m);
		} else {
			InstantiateDialog(SocialBonusLoginPrefab, m);
		}
	}

	void OnUnlockCharm(BaseMessage m) {
        InstantiateDialog(NewCharmUnlockedPrefab, m);
	}

	void OnUnlockGames(BaseMessage m) {
        InstantiateDialog(NewGamePrefab, m);
	}

	void OnBeginLevelUpSequence(BaseMessage m) {
		// The shade is kept in a field so the end command can find and destroy it.
		LevelUpShade = Object.Instantiate(LevelUpShadePrefab) as GameObject;
		LevelUpShade.SetParent(gameObject.transform);

		InstantiateDialog(StartLevelUpPrefab, m);
	}

	void OnEndLevelUpSequence(BaseMessage m) {
		// Deactivated first so it disappears this frame, since Destroy only takes effect at the
		// end of the frame; clearing the field makes a repeated end command skip this block.
		if (null != LevelUpShade) {
			LevelUpShade.SetActive(false);
			Destroy(LevelUpShade);
			LevelUpShade = null;
		}

		// No dialog carries this message, so its callback is answered here directly.
		if (null != m.Callback) {
			m.Callback(null);
		}
	}

    /// <summary>
    /// AddMessage runs right after Instantiate, before the dialog's Start, so subclasses can fill
    /// their text from the message.
    /// </summary>
    private void InstantiateDialog(BaseLevelUpDialog dialogPrefab, BaseMessage msg) {
        var inst = Instantiate(dialogPrefab) as BaseLevelUpDialog;
		inst.gameObject.SetParent(gameObject.transform);
        inst.AddMessage(msg);
    }
}
