using UnityEngine;


/// <summary>
/// The values are matched by name against the Animator controller, so a renamed string here or
/// there breaks the link silently.
/// </summary>
public class BigSpinConfigIDs
{
    /// <summary>
    /// BigSpinConfigIDs
    /// Used to reference to the names assigned in the Animator controller to the big wheel animations.
    /// </summary>
    public static readonly string CONFIG_FTUE = "firstTimeUser"; // FTUE - after the stake selection movie.
    public static readonly string CONFIG_DAILY = "default"; // Daily - when a player is entitled to their daily up tune.
    public static readonly string CONFIG_BOUGHT_1 = "buyWheel"; // Bought1 - purchased wheel
    public static readonly string CONFIG_TEST = "testSpinConfig"; // Test - An additional config to help us animators should we need one.
}


/// <summary>
/// Each string must equal a parameter name in the Animator controller; a mismatch sets nothing
/// because the Animator ignores unknown parameter names and only logs a warning.
/// </summary>
public class BigSpinAnimationParameters
{
    /// <summary>
    /// BigSpinAnimationParameters
    /// Used to reference to the names assigned in the Animator controller to set the parameter values.
    /// </summary>

    // Int
    public static readonly string BIG_SPIN_TYPE_INT = "BigSpinType";

    // Triggers
    public static readonly string START_BIG_SPIN_TRIGGER = "StartBigSpin";
    public static readonly string TAP_TO_SPIN_TRIGGER = "TapToSpin";
    /// <summary>
    /// Same text as the "WheelSpinComplete" state name, but this is a trigger parameter, a separate
    /// Animator entry from the state.
    /// </summary>
    public static readonly string WHEEL_SPIN_COMPLETE_TRIGGER = "WheelSpinComplete";
    public static readonly string DAY_COUNT_COMPLETE_TRIGGER = "DayCountComplete";
    public static readonly string FACEBOOK_FRIEND_FLY_IN_COMPLETE_TRIGGER = "FacebookFriendFlyInComplete";
    public static readonly string AWARD_COLLECTED_TRIGGER = "AwardCollected";
    public static readonly string AWARD_SOCIAL_MEDIA_COMPLETE_TRIGGER = "AwardSocialMediaComplete";
    public static readonly string PURCHASE_SPIN_CANCELLED_TRIGGER = "PurchaseSpinCancelled";

    // Bools
    public static readonly string COLLECTION_MOVE_WHEEL_OUT_BOOL = "CollectionMoveWheelOut";
    /// <summary>
    /// The two collection bools select which of the BigSpinCollection out states plays, so both
    /// names must stay in step with the controller.
    /// </summary>
    public static readonly string COLLECTION_MOVE_BONUS_OUT_BOOL = "CollectionMoveBonusOut";
    public static readonly string PLAYER_TRIGGERED_SKIP_TO_END_BOOL = "PlayerTriggeredSkipToEnd";

}
