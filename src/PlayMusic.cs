/*
 * Starts the shared music player once this object's scene starts.
 */
using UnityEngine;

public class PlayMusic : MonoBehaviour
{
	private void Start()
	{
		MusicPlayer.Instance.PlayMusic();
	}
}
