/*
 * Dialog that offers to link Facebook to the current account. FacebookLoginSelected starts the
 * link coroutine once. Its callbacks only queue responses, and Update handles at most one per
 * frame. That step deposits the bonus and hides, retries the Facebook login, or falls back to the
 * default login. While the dialog is showing, Update also keeps fading in the shade.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginDialog : DialogInterface
{
	[SerializeField]
	private tk2dTextMesh _GuestText = null;

	public GameObject loggingInIndicator;

	/// <summary>
	/// Filled by the async callbacks and drained in Update, one entry per frame.
	/// </summary>
	private List<PRSVault.PRSResponse> m_lAsyncResponses;

	private bool m_bShowing;
	/// <summary>
	/// Blocks a second link request. NEED_NEW_FB_TOKEN leaves it set while the login is retried.
	/// </summary>
	private bool m_bFacebookLoginPending;

	private void Awake()
	{
		m_lAsyncResponses = new List<PRSVault.PRSResponse>();
		m_bFacebookLoginPending = false;
		Debug.LogFormat("LoginDialog.Awake() - LoginPref: {0}", PersistentDataManager.LoginPreference.ToString());
	}

	public void Update()
	{
		if( m_bShowing && shade != null)
		{
			shade.FadeIn();
		}
		if( m_lAsyncResponses.Count > 0 )
		{
			PRSVault.PRSResponse response = m_lAsyncResponses[ 0 ];
			m_lAsyncResponses.RemoveAt(0);
			switch( response.State )
			{
			// Both a linked and a new account grant the social bonus; a plain valid user closes the
			// dialog without a bonus.
			case PRSVault.PRSResponse.ResponseState.ADD_FB_SUCCESS:
			case PRSVault.PRSResponse.ResponseState.VALID_NEW_USER:
				SlotCredits.depositCredits(PersistentDataManager.FacebookBonus);
				Hide();
				m_bFacebookLoginPending = false;
				break;
				
			case PRSVault.PRSResponse.ResponseState.VALID_USER:
				Hide();
				m_bFacebookLoginPending = false;
				break;
				
			case PRSVault.PRSResponse.ResponseState.NEED_NEW_FB_TOKEN:
				LoginManager.FacebookLogin();
				break;
				
			// Any other state resets the login preference to default, logs out of Facebook and
			// closes the dialog.
			default:
				PersistentDataManager.LoginPreference = LOGIN_TYPE.DEFAULT_LOGIN;
				FacebookManager.Logout();
				Hide();
				m_bFacebookLoginPending = false;
				break;
				
			}
		}
	}

	public override void Show() 
	{
		m_bShowing = true;
		if(loggingInIndicator != null)
		{
			loggingInIndicator.gameObject.SetActive(false);
		}
		base.Show ();
	}

	public override void Hide() 
	{
		m_bShowing = false;
		base.Hide ();
	}
	
	public void FacebookLoginSelected()
	{
		if( !m_bFacebookLoginPending ) 
		{
			m_bFacebookLoginPending = true;
			StartCoroutine( FacebookManager.AddFacebookToCurrentAccount( OnAsyncUpdateFailure, OnAsyncUpdateSuccess ) );
		}
	}
	
	private void OnAsyncUpdateFailure( PRSVault.PRSResponse response )
	{
		Debug.LogFormat("ProfileFacebookLogin.OnAsyncLoginFailure\nFailed to add Facebook profile to existing account.\nError: {0}\nState: {1}", response.ErrorMessage, response.State );
		m_lAsyncResponses.Add( response );
	}
	
	private void OnAsyncUpdateSuccess( PRSVault.PRSResponse response )
	{
		Debug.Log("ProfileFacebookLogin.OnAsyncUpdateSuccess\nFacebook profile added to existing account successfully!");
		m_lAsyncResponses.Add( response );
	}
	
	public void DefaultLogin()
	{
		Hide();
	}
	
	public void OnGuestTextDown()
	{
		if( _GuestText != null )
		{
			Color color = _GuestText.color;
			// OnGuestTextUp subtracts the same amount, so each press has to be paired with a
			// release to restore the color.
			color.g += 120f;
			
			_GuestText.color = color;
			_GuestText.Commit();
		}
	}
	
	public void OnGuestTextUp()
	{
		if( _GuestText != null )
		{
			Color color = _GuestText.color;
			color.g -= 120f;
			
			_GuestText.color = color;
			_GuestText.Commit();
		}
	}
	
}
