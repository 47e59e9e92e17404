using UnityEngine;

/// <summary>
/// The rate-us prompt: its five stars (each lit up to the one clicked), the feedback dialog and the
/// "don't ask me again" button.
/// </summary>
public class RateUsView : MonoBehaviour
{
	[SerializeField] private GameObject[] m_litStars;
	[SerializeField] private GameObject m_feedbackDialog;
	[SerializeField] private GameObject m_dontAskMeButton;

	/// <summary>
	/// index counts from 1: star 3 lights the first three stars.
	/// </summary>
	public void StarClickedEvent(int index)
	{
		for (int i = 0; i < m_litStars.Length; i++)
		{
			m_litStars[i].SetActive(i < index);
		}
	}

	public void ShowFeedbackDialog()
	{
		m_feedbackDialog.SetActive(true);
	}

	public void ShowDontAskMe()
	{
		m_dontAskMeButton.SetActive(true);
	}
}
