/// <summary>
/// These strings are stored names for saved values. Renaming one orphans data already saved under
/// the old name.
/// </summary>
public class SaveDataKeys
{
    //SaveDataKeys is primarily just key names for our saved values
    //BlobKey refers to the collection of multiple keys packaged together
    public static readonly string BlobID = "PlayerSaveData"; //OF SIGNIFICANCE!
    public static readonly string lastRewardKey = "last_daily";
    public static readonly string streakKey = "daily_streak";
    public static readonly string bustoutTimeKey = "bustout_time";
    public static readonly string rebuyCountKey = "rebuy_count";
    public static readonly string startBonusKey = "start_bonus";
    public static readonly string freeChipsTimeKey = "free_chips_time";
    public static readonly string lastPlayTime = "last_play_time";
    //These ones are new for the new hud
    public static readonly string consecutiveDaysPlayed = "consecutive_days_played";
    public static readonly string startConsecutiveDaysPlayed = "start_consecutive_days_played";
    public static readonly string savedBoughtSpins = "saved_bought_spins";
}
