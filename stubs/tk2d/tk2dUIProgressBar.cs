// Stand-in for 2D Toolkit's tk2dUIProgressBar: keeps its value, clamped to 0..1; nothing is drawn.
using UnityEngine;

public class tk2dUIProgressBar : MonoBehaviour
{
	[SerializeField] private float percent;

	public float Value
	{
		get { return percent; }
		set { percent = Mathf.Clamp01(value); }
	}
}
