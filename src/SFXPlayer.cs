using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects: each clip is held while it plays (a looping clip until it is stopped). The
/// volume is a setting kept in the UISettings blob.
/// </summary>
public class SFXPlayer : GenericSingletonMonoBehaviour<SFXPlayer>
{
	private class PlayingClip
	{
		public AudioClip clip;
		public float volume;
		public bool loop;
		public float endTime;
	}

	private readonly List<PlayingClip> m_playing = new List<PlayingClip>();

	public static new SFXPlayer Instance
	{
		get { return GenericSingletonMonoBehaviour<SFXPlayer>.Instance; }
	}

	public float Volume
	{
		get { return PersistentDataManager.GetBlobFloat(UISettingsKeys.BlobID, UISettingsKeys.SFXVolume, 1f); }
		set { PersistentDataManager.AddBlobData(UISettingsKeys.BlobID, UISettingsKeys.SFXVolume, Mathf.Clamp01(value)); }
	}

	public void PlayClip(AudioClip clip, float volume = 1f)
	{
		Play(clip, volume, false);
	}

	public void PlayClipLooping(AudioClip clip, float volume)
	{
		Play(clip, volume, true);
	}

	public void StopClip(AudioClip clip)
	{
		m_playing.RemoveAll(p => p.clip == clip);
	}

	private void Play(AudioClip clip, float volume, bool loop)
	{
		// An unset clip plays nothing.
		if (clip == null)
		{
			return;
		}
		m_playing.Add(new PlayingClip { clip = clip, volume = volume, loop = loop, endTime = Time.time + clip.length });
	}

	private void Update()
	{
		m_playing.RemoveAll(p => !p.loop && (p.clip == null || Time.time >= p.endTime));
	}
}
