/*
 * Draws an immediate-mode test panel whose buttons call sound, music and ad methods on the backend
 * obtained in Awake. The left column plays a clip once or looping, stops it or all sounds, and
 * starts or stops music. The right column shows or hides banners, shows an interstitial, and
 * starts a coroutine that waits for a video ad before showing it.
 */
using UnityEngine;
using System.Collections;

public class TestScript : MonoBehaviour {

	[SerializeField]
	private AudioClip SFX;
	[SerializeField]
	private AudioClip Music;

	private IBackendInterface backend;

	private void Awake () 
	{
		// Awake runs before OnGUI, so backend is set before any button uses it.
		backend = BackendFactory.GetBackendInstance ();
	}

	private IEnumerator ShowVideo ()
	{
		// Polls once per frame until a video ad is available; if none becomes available, the
		// coroutine keeps waiting.
		while (backend.IsVideoAdAvailable () == false) 
		{
			yield return null;			
		}
		backend.ShowVideoAd (finishedCB);
	}

	private void finishedCB (bool completed)
	{
		// Backend callback for the video ad; logs the completion flag it receives.
		Debug.LogFormat ("Ad finished with completed status: {0}", completed);
	}

	private void OnGUI ()
	{
		GUILayout.BeginHorizontal (GUILayout.MinHeight(Screen.height/2), GUILayout.ExpandHeight (true));

		GUILayout.BeginVertical ();

		if (GUILayout.Button ("Play Sound", GUILayout.ExpandHeight (true)))
		{
			backend.PlaySound (SFX, false);
		}

		if (GUILayout.Button ("Play Sound Looping", GUILayout.ExpandHeight (true)))
		{
			backend.PlaySound (SFX, true);
		}

		if (GUILayout.Button ("Stop Sound", GUILayout.ExpandHeight (true)))
		{
			backend.StopSound (SFX);
		}

		if (GUILayout.Button ("Stop all Sounds", GUILayout.ExpandHeight (true)))
		{
			backend.StopAllSounds ();
		}

		if (GUILayout.Button ("Play Music", GUILayout.ExpandHeight (true)))
		{
			backend.PlayMusic (Music);
		}

		if (GUILayout.Button ("Stop Music", GUILayout.ExpandHeight (true)))
		{
			backend.StopMusic (0f);
		}

		GUILayout.EndVertical ();

		GUILayout.BeginVertical ();

		if (GUILayout.Button ("Show Banners", GUILayout.ExpandHeight (true)))
		{
			backend.ShowBannerAds ();
		}

		if (GUILayout.Button ("Hide Banners", GUILayout.ExpandHeight (true)))
		{
			backend.HideBannerAds ();
		}

		if (GUILayout.Button ("Show Interstitial", GUILayout.ExpandHeight (true)))
		{
			backend.ShowInterstitalAd ();
		}

		if (GUILayout.Button ("Show Video", GUILayout.ExpandHeight (true)))
		{
			StartCoroutine ("ShowVideo");
		}

		GUILayout.EndVertical ();

		GUILayout.EndHorizontal ();
	}

	private void Update ()
	{
	
	}
}
