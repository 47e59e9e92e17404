using UnityEngine;

namespace Casino_BlackJack
{
	/// <summary>
	/// A text label that shrinks its transform when the text is longer than MaxCharacters, so long
	/// numbers stay inside their frame.
	/// </summary>
	[RequireComponent(typeof(tk2dTextMesh))]
	public class ScalableLabel : MonoBehaviour
	{
		/// <summary>
		/// 0 never shrinks.
		/// </summary>
		public int MaxCharacters = 0;

		private tk2dTextMesh m_textMesh;
		private Vector3 m_baseScale;

		public string Text
		{
			get
			{
				return TextMesh.text;
			}
			set
			{
				TextMesh.text = value;
				TextMesh.Commit();
				int length = string.IsNullOrEmpty(value) ? 0 : value.Length;
				float scale = (MaxCharacters > 0 && length > MaxCharacters) ? (float)MaxCharacters / length : 1f;
				transform.localScale = m_baseScale * scale;
			}
		}

		private tk2dTextMesh TextMesh
		{
			get
			{
				// Fetched on first use: labels are written while still inactive, before Awake.
				if (m_textMesh == null)
				{
					m_textMesh = GetComponent<tk2dTextMesh>();
					m_baseScale = transform.localScale;
				}
				return m_textMesh;
			}
		}
	}
}
