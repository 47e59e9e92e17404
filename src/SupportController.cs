using UnityEngine;

/// <summary>
/// Controller for issue support and user review
/// </summary>
public class SupportController : MonoBehaviour, ISupportController
{
    public string EmailAddress = string.Empty;


    /// <summary>
    /// Send user mail
    /// </summary>
    public void ContactSupport(string email)
    {
        // The address is not escaped; an empty EmailAddress opens a bare "mailto:".
        Application.OpenURL("mailto:" + email);
    }

    /// <summary>
    /// Review submission is not supported.
    /// </summary>
    public void SubmitReview(bool[] optionsChosen, string userCommentaryReview)
    {
    }

    // EMail support Button.
    public void OnButtonPress_ContactSupport()
    {
        ContactSupport(EmailAddress);
    }
}
