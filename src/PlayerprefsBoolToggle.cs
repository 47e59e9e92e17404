/*
 * Shows one of two objects according to an int PlayerPrefs flag and, on toggle, flips the flag and
 * sends a matching push enable or disable deep link.
 */
using UnityEngine;

public class PlayerprefsBoolToggle : MonoBehaviour
{
	[SerializeField]
	private string PrefName;

	[SerializeField]
	private GameObject OnObject;

	[SerializeField]
	private GameObject OffObject;

	private void Start()
	{
		UpdateView();
	}

	private void OnToggle()
	{
		// A missing key reads as 1, so the default state is on.
		int @int = PlayerPrefs.GetInt(PrefName, 1);
		if (@int == 1)
		{
			PlayerPrefs.SetInt(PrefName, 0);
			Deeplinking.Open("disablepush");
		}
		else
		{
			PlayerPrefs.SetInt(PrefName, 1);
			Deeplinking.Open("enablepush");
		}
		PlayerPrefs.Save();
		UpdateView();
	}

	private void UpdateView()
	{
		if (PlayerPrefs.GetInt(PrefName, 1) == 1)
		{
			OnObject.SetActive(true);
			OffObject.SetActive(false);
		}
		else
		{
			OnObject.SetActive(false);
			OffObject.SetActive(true);
		}
	}
}
