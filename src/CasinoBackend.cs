/*
 * Implements the backend interface by forwarding calls to game-wide managers. Chip balance goes to
 * PersistentDataManager, analytics to WTAManager and experience to ExpManager. Audio goes to
 * MusicPlayer and SFXPlayer, ads to AdManager and the video ad manager, and config lookups to
 * SecureConfigHelper. The only state it keeps is the pending video ad callback, which is stored
 * before an ad starts and cleared once it has been invoked.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CasinoBackend : IBackendInterface {
	/// <summary>
	/// Config ID handed to PlayVideoAd when a video ad is requested.
	/// </summary>
	const string VideoAdConfigID = "swrveVideoAd";
    /// <summary>
    /// Callback waiting for the current video ad result; it is set to null after it fires, so it
    /// runs at most once.
    /// </summary>
    private Action<bool> AdCB;
	
	#region IBackendInterface implementation

	public event Action OnGameplayPaused;
	public event Action OnGameplayUnpaused;
	
	public void AddBalance (int amount, Transform ChipPosition = null) {
		PersistentDataManager.ModifyChipCount(amount);
	}
	
	public void SubtractBalance (int amount) {
		// Negated so one modify call covers both adding and removing chips.
		PersistentDataManager.ModifyChipCount(-amount);
	}

	public int GetCurrentBalance () {
		return (int)PersistentDataManager.GetChips();
	}
	
	public void LogEvent (string EventCategory, string EventID, Dictionary<string, string> payload = null) {
		// Sends the event under the fixed "Game" group with a count of 1 keyed by EventID; for
		// example, EventID "Spin" sends {Spin: 1}.
		WTAManager.Instance.Send("Game", EventCategory, new Dictionary<string, int>(){ {EventID, 1 }}, payload);
	}

	public void AddEXP ( int amount, Transform ExpPopupPosition = null) {
        Vector3 InPosition = new Vector3();

        // Without a transform, the popup position stays at the origin (Vector3 zero).
        if( ExpPopupPosition != null ) {
            InPosition = ExpPopupPosition.position;
        }

        ExpManager.AddExp((uint)amount, InPosition);
    }

    public void PlayMusic (AudioClip music) {
		MusicPlayer.Instance.PlayMusic();
	}
	
	public void StopMusic (float fadeOutTime = 0.0f) {
		MusicPlayer.Instance.FadeOutMusic();
	}
	
	public void PlaySound (AudioClip sound, bool loop=false) {
		if( loop ) {
			// Looping sounds are started with a volume scale of 1.0; one-shot sounds use PlayClip
			// with only the clip.
			SFXPlayer.Instance.PlayClipLooping(sound, 1.0f);
		}
		else {
			SFXPlayer.Instance.PlayClip(sound);
		}
	}
	
	public void StopSound (AudioClip sound) {
		SFXPlayer.Instance.StopClip(sound);
	}
	
	public void StopAllSounds () {
		MusicPlayer.Instance.FadeOutMusic();
	}
	
	public void SetSoundVolume (float volume) {
		SFXPlayer.Instance.Volume = volume;
	}
	
	public void SetMusicVolume (float volume) {
		MusicPlayer.Instance.Volume = volume;
	}
	
	public float GetSoundVolume () {
		return SFXPlayer.Instance.Volume;
	}
	
	public float GetMusicVolume () {
		return MusicPlayer.Instance.Volume;
	}

	public void ShowBannerAds () {
		AdManager.Instance.ShowBannerAds();
	}

	public void HideBannerAds () {
		AdManager.Instance.HideBannerAds();
	}
	
	public void ShowInterstitalAd () {
		AdManager.Instance.ShowInterstitial(true);
	}
	
	public void GetConfig (string name, Action<string> callback ) {
		SecureConfigHelper.getConfig(name, callback);
    }

    public void ShowVideoAd(Action<bool> AdFinishedCallback) {
        // Stored before anything plays so that AdCallbackPassthrough can reach it when the ad
        // manager reports back.
        AdCB = AdFinishedCallback;
        if (IsVideoAdAvailable()) {
            PersistentObjects.Instance.GetVideoAdManager().PlayVideoAd(VideoAdConfigID, AdCallbackPassthrough);
        } else {
            // When no ad can play, the caller is told true at once, so it carries on as if the ad
            // had finished.
            if (AdCB != null) {
                AdCB(true);
                AdCB = null;
            }
        }
    }

    private void AdCallbackPassthrough(VideoAdManager.VideoAdResultEnum result) {
        bool Completed = true;
        // Any result other than COMPLETED is reported to the caller as false.
        if (result != VideoAdManager.VideoAdResultEnum.COMPLETED)
        {
            Completed = false;
        }
        if (AdCB != null) {
            AdCB(Completed);
            AdCB = null;
        }
    }

    public bool IsVideoAdAvailable() {
        return false;
    }

    #endregion

}
