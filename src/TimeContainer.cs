using TMPro;
using UnityEngine;

/// <summary>
/// Shows a count of seconds as a time on the TextMesh Pro text on its object: m:ss, or h:mm:ss
/// from an hour up.
/// </summary>
[RequireComponent(typeof(TextMeshPro))]
public class TimeContainer : MonoBehaviour
{
	private int m_seconds;

	public int Seconds
	{
		get { return m_seconds; }
		set
		{
			m_seconds = Mathf.Max(value, 0);
			int hours = m_seconds / 3600;
			string text = hours > 0
				? string.Format("{0}:{1:00}:{2:00}", hours, m_seconds / 60 % 60, m_seconds % 60)
				: string.Format("{0}:{1:00}", m_seconds / 60, m_seconds % 60);
			GetComponent<TMP_Text>().text = text;
		}
	}
}
