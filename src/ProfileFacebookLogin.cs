/*
 * Shows the Facebook button graphic unless Facebook is the current login preference, and on click
 * links, starts or leaves a Facebook login depending on that preference.
 */
using UnityEngine;

public class ProfileFacebookLogin : MonoBehaviour
{
	[SerializeField]
	private GameObject ButtonGraphic;

	private void Start()
	{
	}

	private void Update()
	{
		if (PersistentDataManager.LoginPreference == LOGIN_TYPE.FACEBOOK_LOGIN)
		{
			if (ButtonGraphic != null)
			{
				ButtonGraphic.SetActive(false);
			}
		}
		else if (ButtonGraphic != null)
		{
			ButtonGraphic.SetActive(true);
		}
	}

	private void OnClick()
	{
		// Clicks are ignored while a login is pending; any preference other than default or
		// undefined falls through to DefaultLogin.
		if (!LoginManager.LoginPending)
		{
			if (PersistentDataManager.LoginPreference == LOGIN_TYPE.DEFAULT_LOGIN)
			{
				LoginManager.AddFacebookToExistingAccount();
			}
			else if (PersistentDataManager.LoginPreference == LOGIN_TYPE.UNDEFINED)
			{
				LoginManager.FacebookLogin();
			}
			else
			{
				LoginManager.DefaultLogin();
			}
		}
	}
}
