using Facebook.Unity;
using UnityEngine;

public partial class Deeplinking
{
	/// <summary>
	/// Opens Facebook's invite window with the message of the FacebookInvite text resource. With
	/// nobody logged in to Facebook, it logs in first and invites once the login succeeds.
	/// </summary>
	private void InviteFacebookFriends()
	{
		if (!FB.IsLoggedIn)
		{
			ShouldInvite = true;
			StartCoroutine(FacebookManager.LoginToPRSWithFacebook(OnPRSLoginFailure, OnPRSLoginSuccess));
			return;
		}

		TextAsset message = Resources.Load<TextAsset>(FBInviteResourceName);
		FB.AppRequest(message.text, callback: OnFBInviteComplete);
	}
}
