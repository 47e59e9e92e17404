using UnityEngine;

// this class allows you to subscribe to the LevelUpWatcher queue
// by overriding the CanDisplayLevelUp method you can defer the
// displaying of a specific level up dialog until later

public abstract class BaseLevelUpBlocker : MonoBehaviour {
	// Called when Unity instantiates prefab
	void Awake() {
		// Registered in Awake and removed only in OnDestroy, so a disabled blocker is still
		// consulted.
		LevelUpWatcher.RegisterLevelUpBlocker(this);
	}

	void OnDestroy() {
		LevelUpWatcher.RemoveLevelUpBlocker(this);
	}

    public abstract bool CanDisplayLevelUp();
}
