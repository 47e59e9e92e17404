using UnityEngine;

/// <summary>
/// Plays the video poker sounds by name ("cardflip", "handWin", "Hilo_lose"...) through the game's
/// sound player; a name with no clip plays nothing.
/// </summary>
public class VideoPokerSoundController : MonoBehaviour
{
	public static VideoPokerSoundController Instance { get; private set; }

	[SerializeField] protected AudioClip[] sounds = new AudioClip[0];

	void Awake()
	{
		Instance = this;
	}

	public void PlaySound(string soundName)
	{
		for (int i = 0; i < sounds.Length; i++)
		{
			if (sounds[i] != null && sounds[i].name == soundName)
			{
				SFXPlayer.Instance.PlayClip(sounds[i]);
				return;
			}
		}
	}
}
