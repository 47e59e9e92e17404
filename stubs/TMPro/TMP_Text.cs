// Stand-in for TextMesh Pro's TMP_Text: the base of TextMeshPro and TextMeshProUGUI. Keeps the
// text and colour so the host can show them; nothing is drawn.
using UnityEngine;

namespace TMPro
{
	public class TMP_Text : MonoBehaviour
	{
		[SerializeField] protected string m_text = "";
		[SerializeField] protected Color m_fontColor = Color.white;
		[SerializeField] protected int m_pageToDisplay = 1;

		public string text
		{
			get { return m_text; }
			set { m_text = value ?? ""; }
		}

		public Color color
		{
			get { return m_fontColor; }
			set { m_fontColor = value; }
		}

		public int pageToDisplay
		{
			get { return m_pageToDisplay; }
			set { m_pageToDisplay = value; }
		}

		public void SetText(string newText)
		{
			text = newText;
		}

		/// <summary>Sets the text and reports its pages: pages are split at "&lt;page&gt;" tags.</summary>
		public TMP_TextInfo GetTextInfo(string newText)
		{
			text = newText;
			TMP_TextInfo info = new TMP_TextInfo();
			info.pageCount = 1;
			int at = 0;
			while ((at = m_text.IndexOf("<page>", at, System.StringComparison.OrdinalIgnoreCase)) >= 0)
			{
				info.pageCount++;
				at += 6;
			}
			return info;
		}
	}

	public class TMP_TextInfo
	{
		public int pageCount;
	}
}
