// Stand-in for TextMesh Pro's TextMeshProUGUI (the canvas text): keeps its text and colour.
using UnityEngine;

namespace TMPro
{
	[RequireComponent(typeof(RectTransform))]
	public class TextMeshProUGUI : TMP_Text
	{
		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}
}
