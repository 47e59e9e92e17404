/*
 * Level-up dialog that offers a Facebook login. It shows the friend bonus the player could earn,
 * and on click it starts a login chosen from the stored login preference.
 */
using TMPro;
using UnityEngine;

public class LevelUpSocialBonusLogin : AnimateOutLevelUpDialog
{
	[SerializeField]
	protected TextMeshPro textField;
	private string TextFieldFormat = "You could be earning\n{0:D} chips per friend!";

	public override void AddMessage(MessageSystem.BaseMessage msg)
	{
		base.AddMessage(msg);
		MessageSystem.FriendBonusChanged friendBonusChanged = message as MessageSystem.FriendBonusChanged;
		if (friendBonusChanged != null && textField != null)
		{
			textField.SetText(string.Format(TextFieldFormat, friendBonusChanged.NewFriendBonus));
		}
	}

	/// <summary>
	/// Starts a login only when none is pending. A default-login account gets Facebook added, a
	/// Facebook preference logs in through Facebook, and any other preference uses the default
	/// login. The dialog is dismissed in every case.
	/// </summary>
	public void OnClick()
	{
		if (!LoginManager.LoginPending)
		{
			if (PersistentDataManager.LoginPreference == LOGIN_TYPE.DEFAULT_LOGIN)
			{
				LoginManager.AddFacebookToExistingAccount();
			}
			else if (PersistentDataManager.LoginPreference == LOGIN_TYPE.FACEBOOK_LOGIN)
			{
				LoginManager.FacebookLogin();
			}
			else
			{
				LoginManager.DefaultLogin();
			}
		}
		DismissDialog();
	}
}
