using UnityEngine;

/// <summary>
/// A data class that describes an equippable charm
/// </summary>
public class Charm
{
	public Charm(string name) {
		Name = name;
		// Placeholder values stay unless the config supplies icon, description and cooldown.
		Image = "chips1"; //default the image to chips for debuggering purposes
		EffectDescription = "+ 10% test stuff";
		CharmBonus = new Boost();
		TimeBetweenUses = 100;
        DisplayName = string.Empty;
	}

    /// <summary>
    /// This will be the hard coded value used for analytics
    /// </summary>
	public string Name {
		get;
		set;
	}

    /// <summary>
    /// This will be server configed and shown to the player
    /// </summary>
    public string DisplayName {
        get;
        set;
    }

    /// <summary>
    /// Sprite asset name
    /// </summary>
	public string Image {
		get;
		set;
	}

    /// <summary>
    /// The boost to apply when this charm is equipped
    /// </summary>
	public Boost CharmBonus {
		get;
		set;
	}

    /// <summary>
    /// A description of what the charm does
    /// </summary>
	public string EffectDescription {
		get;
		set;
	}

    /// <summary>
    /// the level where this charm becomes available
    /// </summary>
	public int UnlockLevel {
		get;
		set;
	}

    /// <summary>
    /// whether or not this charm is unlocked for equipping
    /// </summary>
	public bool Owned {
		get;
		set;
	}

    /// <summary>
    /// the length of time in seconds until this charm may be used again, from the
    /// time the charm's bonus expires
    /// </summary>
    public int TimeBetweenUses {
        get;
        set;
    }

    /// <summary>
    /// time in seconds until this charm is ready to be used again. Will return
    /// 0 if already ready
    /// </summary>
    public int SecondsUntilReady() {
        // Cooldown counts from when the bonus ends (activation + duration); e.g. TimeBetweenUses
        // 100, ended 30 s ago, gives 70. Clamped at 0.
        return Mathf.Max( TimeBetweenUses - (GameObjectExtensions.GetCurrentTime(null) - (CharmBonus.ActivationTime + CharmBonus.Duration)), 0);
    }

    /// <summary>
    /// whether or not the charm is ready to be used (e.g. the cooldown timer has elapsed)
    /// </summary>
    public bool IsReady() {
        return SecondsUntilReady() <= 0;
    }
}
