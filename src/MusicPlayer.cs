using UnityEngine;

/// <summary>
/// Plays the music clip in a loop and fades it out. The volume is a setting kept in the UISettings
/// blob.
/// </summary>
public class MusicPlayer : GenericSingletonMonoBehaviour<MusicPlayer>
{
	[SerializeField] private AudioClip m_music;
	[SerializeField] private float m_fadeOutTime = 1f;

	private bool m_playing;
	private float m_fade = 1f;
	private bool m_fadingOut;

	public static new MusicPlayer Instance
	{
		get { return GenericSingletonMonoBehaviour<MusicPlayer>.Instance; }
	}

	public float Volume
	{
		get { return PersistentDataManager.GetBlobFloat(UISettingsKeys.BlobID, UISettingsKeys.MusicVolume, 1f); }
		set { PersistentDataManager.AddBlobData(UISettingsKeys.BlobID, UISettingsKeys.MusicVolume, Mathf.Clamp01(value)); }
	}

	public void PlayMusic()
	{
		m_playing = m_music != null;
		m_fade = 1f;
		m_fadingOut = false;
	}

	public void FadeOutMusic()
	{
		m_fadingOut = m_playing;
	}

	private void Update()
	{
		if (m_fadingOut)
		{
			m_fade -= m_fadeOutTime > 0f ? Time.deltaTime / m_fadeOutTime : 1f;
			if (m_fade <= 0f)
			{
				m_fade = 0f;
				m_playing = false;
				m_fadingOut = false;
			}
		}
	}
}
