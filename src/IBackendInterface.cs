/*
 * Declares the calls the game makes on its backend: config values and video-ad results come back
 * through callbacks rather than return values, and listeners learn of gameplay pauses through two
 * events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's services as one facade: balance, XP, sound and music, ads, events and configs.
/// </summary>
public interface IBackendInterface
{
	event Action OnGameplayPaused;
	event Action OnGameplayUnpaused;

	/// <summary>
	/// The poker controller pays wins through this, passing the UI point the chips start from; the
	/// Transform may be left null.
	/// </summary>
	void AddBalance(int amount, Transform ChipPosition = null);
	void SubtractBalance(int amount);
	int GetCurrentBalance();
	void LogEvent(string EventCategory, string EventID, Dictionary<string, string> payload = null);
	void AddEXP(int amount, Transform ExpPopupPosition = null);
	void PlayMusic(AudioClip music);
	void StopMusic(float fadeOutTime = 0.0f);
	void PlaySound(AudioClip sound, bool loop = false);
	void StopSound(AudioClip sound);
	void StopAllSounds();
	void SetSoundVolume(float volume);
	void SetMusicVolume(float volume);
	float GetSoundVolume();
	float GetMusicVolume();
	void ShowBannerAds();
	void HideBannerAds();
	void ShowInterstitalAd();
	void GetConfig(string name, Action<string> callback);
	void ShowVideoAd(Action<bool> AdFinishedCallback);
	bool IsVideoAdAvailable();
}
