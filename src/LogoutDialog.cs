/*
 * Signs the user out of the auth token store and Facebook, closes this and the profile dialog,
 * then opens the login dialog.
 */
using UnityEngine;

public class LogoutDialog : DialogInterface 
{
    [SerializeField] private DialogInterface profileDialog;
    [SerializeField] private DialogInterface loginDialog;
    public void Logout()
    {
        //logout of the server
        AuthTokenManager.instance.Logout();
        FacebookManager.Logout();
        this.Hide();
        profileDialog.Hide();
        loginDialog.Show();
    }

}
