/*
 * Keeps the player's balance and VIP points in PlayerPrefs, seeding them on first run from the
 * backend's starting balance and writing them back after every accepted balance change.
 */
using UnityEngine;

public class PlayerDataController : MonoBehaviour {
    protected PlayerData playerData;

    protected bool isLoaded;

    public PlayerData PlayerData {
        get { return playerData; }
        set { playerData = value; }
    }

    public bool IsLoaded {
        get { return isLoaded; }
    }

    public OnBalanceChange OnBalanceChangeEvent;

    void Start() {
        LoadData(BackendFactory.GetBackendInstance().GetCurrentBalance());
    }

    public void LoadDataFromCallback(int startBalance) {
        LoadData(startBalance);
    }

	public bool LoadData(int startBalance) {
        playerData = new PlayerData();

        // The start balance applies only when no balance is stored yet; the SaveData call that
        // follows writes the key, so later loads ignore startBalance.
        if (!PlayerPrefs.HasKey("playerData.PlayerBalance")) {
            playerData.PlayerBalance = startBalance; //starting credit
            playerData.VipPoints = 0;
        } else {
            playerData.PlayerBalance = PlayerPrefs.GetInt("playerData.PlayerBalance");
            playerData.VipPoints = PlayerPrefs.GetInt("playerData.VipPoints");
        }

        SaveData();

        isLoaded = true;

        return isLoaded;
    }

    public bool SaveData() {
        PlayerPrefs.SetInt("playerData.PlayerBalance", playerData.PlayerBalance);
        PlayerPrefs.SetInt("playerData.VipPoints", playerData.VipPoints);
        PlayerPrefs.Save();
        return true;
    }

    public bool ChangeBalance(int value) {
        // Rejects any change that would go below zero: a balance of 50 with value -80 returns
        // false and stays 50, while -50 is accepted and leaves 0.
        if(playerData.PlayerBalance + value < 0) {
            return false;
        }
        playerData.PlayerBalance += value;
        SaveData();
        return true;
    }

    protected string GetBalanceString() {
        // Groups thousands with the current culture's separator, so 1234567 becomes 1,234,567 in
        // English.
        return playerData.PlayerBalance.ToString("#,##0");
    }

    public int GetWinnings() {
        // Winnings are held only in memory, and SaveData does not write them.
        return playerData.CurrentWinnings;
    }

    public void SetWinnings(int val) {
        playerData.CurrentWinnings = val;
    }

    public void AddBalance(int amount, Transform ChipPosition) {
        ChangeBalance(amount);
    }

    public void SubtractBalance(int amount)
    {
        ChangeBalance(-amount);
    }

	public int GetCurrentBalance() {
		return PlayerData.PlayerBalance;
	}

}
