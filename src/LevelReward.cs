/// <summary>
/// Holds the chips, friend bonus, games and charms granted at one level.
/// </summary>
public class LevelReward {

    public int ChipReward { get; set; }
    public int FriendBonus { get; set; }
    public string[] Games { get; set; }
    public string[] Charms { get; set; }
    public string[] UnlockedCharms { get; set; }
}
