// Stand-in for UnityEngine.RectTransform: a Transform with the UI layout values, kept as set.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
		public Vector2 anchorMin;
		public Vector2 anchorMax;
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform()
		{
		}

		internal void CopyRect(RectTransform o)
		{
			anchoredPosition = o.anchoredPosition;
			sizeDelta = o.sizeDelta;
			anchorMin = o.anchorMin;
			anchorMax = o.anchorMax;
			pivot = o.pivot;
		}
	}
}
