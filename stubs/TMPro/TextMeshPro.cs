// Stand-in for TextMesh Pro's TextMeshPro (the world-space text): keeps its text and colour;
// bounds are estimated from the characters since nothing is laid out.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : TMP_Text
	{
		// Rough glyph box in world units (TMP's default font size 36 is about 3.6 units tall).
		private const float GlyphWidth = 1.8f;
		private const float LineHeight = 3.6f;

		/// <summary>The local box of the text: the longest line by the number of lines, centred.</summary>
		public Bounds bounds
		{
			get
			{
				string[] lines = text.Split('\n');
				int longest = 0;
				foreach (string line in lines)
				{
					if (line.Length > longest)
					{
						longest = line.Length;
					}
				}
				Bounds b = new Bounds();
				b.center = Vector3.zero;
				b.size = new Vector3(longest * GlyphWidth, text.Length == 0 ? 0f : lines.Length * LineHeight, 0f);
				return b;
			}
		}

		public TextContainer textContainer
		{
			get
			{
				TextContainer container = GetComponent<TextContainer>();
				if (container == null)
				{
					container = gameObject.AddComponent<TextContainer>();
				}
				return container;
			}
		}
	}
}
