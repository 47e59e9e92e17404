/*
 * Lobby button that grants free chips on a timer, or offers a rewarded video ad instead. Each
 * frame, Update decides whether chips are available: either an ad is ready, or the reset period
 * has passed since the last grant. That time is read from the save blob, or from a local offline
 * clock until the blob has come from the server. Update then refreshes the countdown, sprite,
 * sparkles and ready sound. A tap either plays the ad or grants chips directly. Init has to run
 * before the first Update, because Update calls the ad manager that Init stores.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(tk2dSprite))]
public class AwardButton : LobbyGridButton {

	[SerializeField]
	private GameObject OfferVideoDialogPrefab;

	[SerializeField]
	private tk2dTextMesh			m_CountdownText;

	[SerializeField]
	private GameObject				m_CollectButton;

	[SerializeField]
	private AudioClip				m_FreeChipSound;

	[SerializeField]
	private AudioClip				m_FreeChipsReadySound;

	[SerializeField]
	private string readySprite;
	[SerializeField]
	private string notReadySprite;

	[SerializeField]
	private GameObject sparkles;

	[SerializeField]
	private ParticleSystem collectCoins1;
	[SerializeField]
	private ParticleSystem collectCoins2;
	[SerializeField]
	private ParticleSystem collectCoins3;

	private tk2dSprite sprite;

	/// <summary>
	/// The loop timer starts at this threshold, so the ready sound plays on the first frame that
	/// chips are available.
	/// </summary>
	public const float FREE_CHIP_SOUND_TIME = 10.0f;
	private float m_fFreeChipAudioLoopTimer	= FREE_CHIP_SOUND_TIME;
	/// <summary>
	/// Both defaults are replaced by the lobby entry's values in Init.
	/// </summary>
	private long m_lSecondsBetweenFreeChips = 10;
	private int m_iFreeChipAmount = 500;

	/// <summary>
	/// Written by whichever availability check ran this frame and read by UpdateDisplay for the
	/// countdown.
	/// </summary>
	private long m_lSecondsRemaining;
	/// <summary>
	/// Offline clock used until the blob is loaded from the server; it is started lazily and
	/// restarted by GrantFreeChips.
	/// </summary>
	private DateTime m_offlineTime;
	private bool m_bOfflineTimeInitialized;
	private bool m_bChipsAwardedOffline;

	private bool m_bFreeChipsAvailable = true;
	private VideoAdManager m_videoAdManager;
	public const string VIDEO_AD_CONFIG_ID = "lobbyVideoAd";


	/// <summary>
	/// Takes the reset period in seconds and the chip amount from the lobby entry; awardAmount is
	/// cast to int.
	/// </summary>
	public void Init(Lobby.LobbyItem entry)
	{
		sprite = GetComponent<tk2dSprite>();

		m_lSecondsBetweenFreeChips = entry.awardReset;
		m_iFreeChipAmount = (int)entry.awardAmount;

		// Stops the coin particles so they stay idle until PlayChipCollectAnimation starts them.
		if(collectCoins1 != null)
			collectCoins1.Stop();
		if(collectCoins2 != null)
			collectCoins2.Stop();
		if(collectCoins3 != null)
			collectCoins3.Stop();

		m_videoAdManager = PersistentObjects.Instance.GetVideoAdManager();
	}
	
	void Update()
	{
		// Availability is polled every frame: an ad, or the reset time passed since the last grant
		// (the saved time, or the offline clock until the blob arrives from the server).
		m_bFreeChipsAvailable = m_videoAdManager.IsV4VCAdAvailable(VIDEO_AD_CONFIG_ID) ||
			(PersistentDataManager.BlobUpdatedFromServer(SaveDataKeys.BlobID) ? CheckFreeChipsAvailable() : OfflineCheckFreeChipsAvialable());
		UpdateDisplay();
		UpdateAudio();
	}

	override protected void OnDisable()
	{
		base.OnDisable();
		SFXPlayer.Instance.StopClip( m_FreeChipsReadySound );
	}

	/// <summary>
	/// The first call starts the clock at the current time, so an offline session waits one full
	/// period. Example: a reset of 600 with 250 seconds elapsed leaves 350 remaining and returns
	/// false.
	/// </summary>
	private bool OfflineCheckFreeChipsAvialable()
	{
		if( !m_bOfflineTimeInitialized )
		{
			m_offlineTime = DateTime.UtcNow;
			m_bOfflineTimeInitialized = true;
		}
		
		var diff = DateTime.UtcNow - m_offlineTime;
		if( diff.TotalSeconds >= m_lSecondsBetweenFreeChips )
		{
			return true;
		}
		
		m_lSecondsRemaining = m_lSecondsBetweenFreeChips - (long)diff.TotalSeconds;
		return false;
	}

	/// <summary>
	/// The not-ready look is shown only once the tutorial state has reached BIG_SPIN_COMPLETE.
	/// Before that, the button shows as ready even when no chips are available.
	/// </summary>
	private void UpdateDisplay()
	{
		if ( !m_bFreeChipsAvailable && PersistentDataManager.GetFTUEState() >= PersistentDataManager.FTUEStates.BIG_SPIN_COMPLETE )
		{
			// The countdown is the one that the availability checks in Update left.
			string sCountdown = string.Empty;
			if( m_lSecondsRemaining > 0) {
				// Formats the time as hours:minutes:seconds. For example, 3725 seconds gives
				// 3725/3600 = 1, 3725/60 % 60 = 2 and 3725 % 60 = 5, shown as 01:02:05.
				sCountdown += string.Format("{0:00}:{1:00}:{2:00}", m_lSecondsRemaining / 3600, m_lSecondsRemaining / 60 % 60, m_lSecondsRemaining % 60);
			}
			else {
				sCountdown = "Try Later";
			}

			// The text mesh is committed only when the string changes, not on every frame.
			if( m_CountdownText != null && m_CountdownText.text != sCountdown ) {
				m_CountdownText.text = sCountdown;
				m_CountdownText.Commit();
			}
			if( m_CollectButton != null )
				m_CollectButton.SetActive(false);
			if(sprite != null)
				sprite.SetSprite(notReadySprite);

			if(sparkles != null)
				sparkles.SetActive(false);

			SFXPlayer.Instance.StopClip( m_FreeChipsReadySound );
		}
		else
		{	
			if( m_CountdownText != null && m_CountdownText.text != string.Empty ) {
				m_CountdownText.text = string.Empty;
				m_CountdownText.Commit();
			}

			if(sprite != null)
				sprite.SetSprite(readySprite);

			if(sparkles != null)
				sparkles.SetActive(true);

			if( m_CollectButton != null )
				m_CollectButton.SetActive(true);
		}
	}

	private void UpdateAudio()
	{
		// While chips stay available, the clip plays once the timer reaches the threshold and then
		// resets it to zero. When chips are unavailable, the timer is set back to the threshold so
		// the clip plays again as soon as they return.
		if( m_bFreeChipsAvailable  ) 
		{
			if( m_fFreeChipAudioLoopTimer >= FREE_CHIP_SOUND_TIME )
			{
				SFXPlayer.Instance.PlayClip( m_FreeChipsReadySound );
				m_fFreeChipAudioLoopTimer = 0.0f;
			}
		}
		else
		{
			m_fFreeChipAudioLoopTimer = FREE_CHIP_SOUND_TIME;
		}
	}

	protected  override bool OnUp() 
	{
		if( !base.OnUp() )
		{
			return false;
		}
		
		// Analytics fire only for this exact type, not for subclasses.
		if(GetType() == typeof(AwardButton)) {
			AnalyticsHelper.LobbyButtonClicked(GetType().ToString(), new Dictionary<string, string>() { {"freeChipsAvailable", m_bFreeChipsAvailable.ToString() } });
		}

		if(m_bFreeChipsAvailable) 
		{
			// The ad path needs a manager, an available ad and the dialog prefab. If any is
			// missing, chips are granted directly and the reason is logged.
			if (m_videoAdManager != null && m_videoAdManager.IsV4VCAdAvailable(VIDEO_AD_CONFIG_ID) && OfferVideoDialogPrefab != null)
			{
				PersistentObjects.Instance.GetVideoAdManager().PlayVideoAd(VIDEO_AD_CONFIG_ID, OnVideoAdComplete);
			}
			else 
			{
				GrantFreeChips();
				if (m_videoAdManager == null)
				{
					Debug.LogError("Video Ad Manager not found");
				}
				else if (OfferVideoDialogPrefab == null)
				{
					Debug.LogError("Video Ad Prefab not found");
				}
				else if(!m_videoAdManager.IsV4VCAdAvailable(VIDEO_AD_CONFIG_ID))
				{
					Debug.Log("Not eligible for video ad");
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Only a COMPLETED result plays the coins and stamps the grant time; any other result leaves
	/// the state unchanged.
	/// </summary>
	private void OnVideoAdComplete(VideoAdManager.VideoAdResultEnum result)
	{
		if( result == VideoAdManager.VideoAdResultEnum.COMPLETED)
		{
			PlayChipCollectAnimation();
			PersistentDataManager.AddBlobData( SaveDataKeys.BlobID, SaveDataKeys.freeChipsTimeKey, DateTime.UtcNow.ToString() );
		}
	}

	public void GrantFreeChips()
	{
		// Cleared at once so the display switches before the next frame's Update checks
		// availability again.
		m_bFreeChipsAvailable = false;

		SFXPlayer.Instance.PlayClip( m_FreeChipSound, 1f );
		SlotCredits.depositCredits( m_iFreeChipAmount );
		PlayChipCollectAnimation();

		// Stores the grant time in the blob once it has come from the server; otherwise the
		// offline clock is restarted.
		if( PersistentDataManager.BlobUpdatedFromServer( SaveDataKeys.BlobID ) )
		{
			PersistentDataManager.AddBlobData( SaveDataKeys.BlobID, SaveDataKeys.freeChipsTimeKey, DateTime.UtcNow.ToString() );
		}
		else
		{
			m_bChipsAwardedOffline = true;
			m_offlineTime = DateTime.UtcNow;
		}
	}

	public void PlayChipCollectAnimation() {
		if(collectCoins1 != null)
			collectCoins1.Play();
		if(collectCoins2 != null)
			collectCoins2.Play();
		if(collectCoins3 != null)
			collectCoins3.Play();
	}

	/// <summary>
	/// Parses the stored grant time and subtracts the elapsed seconds from the reset period.
	/// Example: a reset of 3600 with 1000 seconds elapsed leaves 2600 and returns false. If no time
	/// is stored yet, it stores the current time and returns false, so the first wait is a full
	/// period.
	/// </summary>
	private bool CheckFreeChipsAvailable()
	{
		string targetTimeUTC = PersistentDataManager.GetBlobString( SaveDataKeys.BlobID, SaveDataKeys.freeChipsTimeKey, null );
		if( targetTimeUTC != null )
		{	
			var before = DateTime.Parse(targetTimeUTC);
			var diff = (DateTime.UtcNow - before);
			m_lSecondsRemaining = m_lSecondsBetweenFreeChips - (long)diff.TotalSeconds;
			if( m_lSecondsRemaining <= 0 )
			{
				return true;
			}
		}
		else
		{
			PersistentDataManager.AddBlobData( SaveDataKeys.BlobID, SaveDataKeys.freeChipsTimeKey, DateTime.UtcNow.ToString() );
		}

		return false;
	}
}
