using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the more-games list: the game's name and icon; tapping it opens the game's store
/// page.
/// </summary>
public class MoreGamesView : MonoBehaviour
{
	[SerializeField] private Text m_gameName;
	[SerializeField] private Image m_icon;

	private string m_marketURL;

	/// <summary>
	/// An icon from resources is loaded by its name; a downloaded icon is not shown.
	/// </summary>
	public void ApplyParameters(bool isFromResource, string imageURL, string gameName, string marketURL)
	{
		m_gameName.text = gameName;
		m_marketURL = marketURL;
		if (isFromResource)
		{
			m_icon.sprite = Resources.Load<Sprite>(imageURL);
		}
	}

	public void OnClick()
	{
		Application.OpenURL(m_marketURL);
	}
}
