// Stand-in for 2D Toolkit's tk2dUIScrollableArea (horizontal): keeps its content length and
// measures the width that the sprites under it span.
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
	[SerializeField] private float contentLength;

	public float ContentLength
	{
		get { return contentLength; }
		set { contentLength = value; }
	}

	public float MeasureContentLength()
	{
		bool any = false;
		float min = 0f, max = 0f;
		foreach (tk2dBaseSprite sprite in GetComponentsInChildren<tk2dBaseSprite>())
		{
			float half = sprite.GetBounds().size.x * 0.5f;
			float x = sprite.transform.position.x - transform.position.x;
			if (!any || x - half < min)
			{
				min = x - half;
			}
			if (!any || x + half > max)
			{
				max = x + half;
			}
			any = true;
		}
		return any ? max - min : 0f;
	}
}
