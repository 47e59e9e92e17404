using TMPro;
using UnityEngine;

/// <summary>
/// Sets the text and colour of the TextMesh Pro text on its object.
/// </summary>
[RequireComponent(typeof(TextMeshPro))]
public class TextContainer : MonoBehaviour
{
	private TMP_Text m_text;

	private TMP_Text Text
	{
		get
		{
			if (m_text == null)
			{
				m_text = GetComponent<TMP_Text>();
			}
			return m_text;
		}
	}

	public void SetText(string text)
	{
		Text.text = text;
	}

	public void SetColor(Color color)
	{
		Text.color = color;
	}
}
