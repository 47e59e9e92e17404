// Stand-ins for UnityEngine.UI's Graphic, Image and Text: they hold colour, sprite and text so the host
// can show them; nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		float fadeFrom = 1f, fadeTo = 1f, fadeStart, fadeDuration;
		bool fadeRealtime;

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		/// <summary>Fades the graphic's canvas alpha (apart from its colour) to alpha over duration seconds.</summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			fadeFrom = CanvasAlpha;
			fadeTo = alpha;
			fadeStart = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
			fadeDuration = duration;
			fadeRealtime = ignoreTimeScale;
		}

		/// <summary>Host-facing: the faded alpha of the graphic at this moment (1 unless CrossFadeAlpha was called).</summary>
		public float CanvasAlpha
		{
			get
			{
				float now = fadeRealtime ? Time.realtimeSinceStartup : Time.time;
				if (fadeDuration <= 0f || now >= fadeStart + fadeDuration)
					return fadeTo;
				return fadeFrom + (fadeTo - fadeFrom) * (now - fadeStart) / fadeDuration;
			}
		}
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}
	}
}
