/*
 * Tracks launch history for a rating prompt and holds the thresholds that govern it. The
 * configured constructor reads the first and last launch dates and the launch count from
 * PlayerPrefs under "RateUsData :: " keys, then bumps the count and saves. On a first run it calls
 * Reset instead. CheckForNeverAgainPeriod measures days since the first launch, and a stored stop
 * flag disables the prompt. The parameterless constructor never touches PlayerPrefs.
 */
using UnityEngine;

public class RateUsData
{
	/// <summary>
	/// The configured constructor fills this from config strings using Enum.Parse, so each string
	/// must match a member name exactly or an ArgumentException is thrown.
	/// </summary>
	public enum RateEvent
	{
		WIN,
		LOSE,
		PAUSE
	}

	public const string RATEPERIODKEY = "rateUsPeriodDays";
	public const string RATEPERIODLAUNCHERKEY = "rateUsPeriodLaunchers";
	public const string WAITINGAMEKEY = "waitInGameMinutesInSeconds";
	public const string WAITFOREVENTSCOUNTKEY = "waitForEventsCount";
	public const string WAITFOREVENTS = "waitingForEvents";
	public const string NEVERAGAINPERIODKEY = "neverAgainPeriod";
	public const string GAMEURLKEY = "gameUrl";
	public const string GAMEURLKEYIOS = "gameUrlIOS";

	private System.DateTime firstLaunchDate;
	private System.DateTime currentLaunchDate;
	private System.DateTime lastLaunchDate;
	private int launchTimes;
	private string gameUrl;
	private RateEvent[] waitingForEvents;

	/// <summary>
	/// These defaults only survive the parameterless constructor, since the configured one
	/// overwrites every threshold.
	/// </summary>
	private int rateUsPeriodDays = 5;
	private int rateUsPeriodLaunchers = 15;

	private int waitInGameMinutesSeconds = 3;
	private int waitForEventsCount = 5;
	private int neverAgainPeriod = 14;

	private int currentTriggeredEventsCount = 0;

	public RateUsData()
	{
		firstLaunchDate = System.DateTime.Today;
		currentLaunchDate = System.DateTime.Today;
		lastLaunchDate = System.DateTime.Today;
		launchTimes = 1;
	}

	public RateUsData(int rateUsPeriodDays, int rateUsPeriodLaunchers, int waitInGameMinutes, int waitForEventsCount, string[] waitingForEvents, int neverAgainPeriod, string gameUrl)
	{
		currentLaunchDate = System.DateTime.Today;

		// The stored first-launch date marks a returning install.
		if (PlayerPrefs.HasKey("RateUsData :: firstLaunchDate"))
		{
			// Dates are written with DateTime.ToString and read back with DateTime.Parse, both of
			// which use the current culture.
			firstLaunchDate = System.DateTime.Parse(PlayerPrefs.GetString("RateUsData :: firstLaunchDate"));
			string lld = PlayerPrefs.GetString("RateUsData :: lastLaunchDate");
			Debug.Log (lld);
			// A missing or empty stored value reads as "", and the code then falls back to today.
			if(lld.CompareTo(string.Empty) != 0)
			{
				lastLaunchDate = System.DateTime.Parse(PlayerPrefs.GetString("RateUsData :: lastLaunchDate"));
			}
			else
			{
				lastLaunchDate = System.DateTime.Today;
			}

			// Example: a stored count of 4 becomes 5 and is saved. Today is stored as the last
			// launch date, while the field keeps the earlier date, so LastLaunchDate reports the
			// previous launch.
			launchTimes = PlayerPrefs.GetInt("RateUsData :: launchTimes");
			++launchTimes;
			PlayerPrefs.SetInt("RateUsData :: launchTimes", launchTimes);
			PlayerPrefs.SetString("RateUsData :: lastLaunchDate", currentLaunchDate.ToString());
		}
		else
		{
			// First run: Reset(true) stores today for both dates and a count of 1, then saves.
			Reset(true);
		}

		PlayerPrefs.Save();

		this.rateUsPeriodDays = rateUsPeriodDays;
		this.rateUsPeriodLaunchers = rateUsPeriodLaunchers;
		this.waitInGameMinutesSeconds = waitInGameMinutes;
		this.waitForEventsCount = waitForEventsCount;
		this.waitingForEvents = new RateEvent[waitingForEvents.Length];

		for(int i = 0; i < waitingForEvents.Length; ++i)
		{
			this.waitingForEvents[i] = (RateEvent)System.Enum.Parse(typeof(RateEvent), waitingForEvents[i]);
		}

		this.neverAgainPeriod = neverAgainPeriod;
		this.gameUrl = gameUrl;
	}

	public string GameUrl { get { return gameUrl; } }
	public System.DateTime CurrentLaunchDate { get { return currentLaunchDate; } }
	public System.DateTime LastLaunchDate { get { return lastLaunchDate; } }
	public int RateUsPeriodDays { get {return rateUsPeriodDays; } }
	public int RateUsPeriodLaunchers { get { return rateUsPeriodLaunchers; } }
	public int WaitInGameMinutesSeconds { get { return waitInGameMinutesSeconds; } }
	public int WaitForEventsCount { get { return waitForEventsCount; } }
	public RateEvent[] WaitingForEvents { get { return waitingForEvents; } }
	public int LaunchTimes { get {return launchTimes; } }

	public void Reset(bool ignorefirstlaunch = false)
	{
		if(ignorefirstlaunch)
		{
			firstLaunchDate = System.DateTime.Today;
		}
		lastLaunchDate = System.DateTime.Today;
		launchTimes = 1;
		PlayerPrefs.SetString("RateUsData :: firstLaunchDate", firstLaunchDate.ToString());
		PlayerPrefs.SetString("RateUsData :: lastLaunchDate", lastLaunchDate.ToString());
		PlayerPrefs.SetInt("RateUsData :: launchTimes", launchTimes);

		// Saves only on the first-launch path; other callers' writes stay pending until some later
		// PlayerPrefs.Save.
		if(ignorefirstlaunch)
			PlayerPrefs.Save();
	}

	public bool CheckForNeverAgainPeriod()
	{
		// Days counts whole days. Example: first launch on the 1st and current launch on the 15th
		// gives 14, which meets a period of 14 and returns true.
		int daysCount = (int)(currentLaunchDate - firstLaunchDate).Days;

		return (daysCount) >= neverAgainPeriod;
	}

	public void StopShowRateScreen()
	{
		PlayerPrefs.SetInt("RateUsData :: StopShowRateScreen", 1);
	}

	public bool AllowToShow()
	{
		// GetInt returns 0 for a missing key, so showing is allowed until StopShowRateScreen
		// stores 1.
		return PlayerPrefs.GetInt("RateUsData :: StopShowRateScreen") == 0;
	}
}
