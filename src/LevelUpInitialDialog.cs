/*
 * Opening level-up dialog whose text and buttons depend on login state. Facebook users see a perks
 * message and the reward button; others see a login prompt naming the Facebook bonus and the login
 * button. The login button starts the login flow suited to the stored preference, then dismisses.
 */
using UnityEngine;

public class LevelUpInitialDialog : AnimateOutLevelUpDialog {
	[SerializeField] TMPro.TextMeshPro UpperText;
    [SerializeField] TMPro.TextMeshPro LowerText;
	[SerializeField] GameObject RewardButton;
	[SerializeField] GameObject LoginButton;

	int textIndex;

	void OnEnable() {
		if(FacebookManager.UseFacebook && PersistentDataManager.LoginPreference == LOGIN_TYPE.FACEBOOK_LOGIN) {
			SetLoggedInText();
		} else {
			SetLoggedOutText();
		}
		
		// Fetches the Animator that the animate-out dismissal needs.
		base.OnEnable();
	}

	void SetLoggedInText() {
		SetText("New Perks Earned!", LowerText);
		
		RewardButton.SetActive(true);
		LoginButton.SetActive(false);
	}
	
	void SetLoggedOutText() {
		SetText("Log In Now!", UpperText);
		SetText(string.Format("Get {0:N0} Chips", PersistentDataManager.FacebookBonus), LowerText);
		
		RewardButton.SetActive(false);
		LoginButton.SetActive(true);
	}

	void SetText(int index, string[] texts, TMPro.TextMeshPro field) {
		if (null != texts && index >= 0 && index < texts.Length) {
			SetText(texts[index], field);
		}
	}
	
	void SetText(string text, TMPro.TextMeshPro field) {
		if (null != text && null != field) {
			field.SetText(text);
		}
	}

	public void OnClickLogin() {
		// A pending login skips starting another, but the dialog is still dismissed.
		if(!LoginManager.LoginPending) {
			if(PersistentDataManager.LoginPreference == LOGIN_TYPE.DEFAULT_LOGIN) {
				LoginManager.AddFacebookToExistingAccount();
			} else if(PersistentDataManager.LoginPreference == LOGIN_TYPE.FACEBOOK_LOGIN) {
				LoginManager.FacebookLogin();
			} else {
				LoginManager.DefaultLogin();
			}
		}
		
		DismissDialog();
	}

	public override void DismissDialog() {
		base.DismissDialog();
	}
}
