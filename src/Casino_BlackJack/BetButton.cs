using Holoville.HOTween;
using UnityEngine;

namespace Casino_BlackJack
{
	/// <summary>
	/// A chip button under BottomUI's BetListGrid; betValue is the chip's face value.
	/// </summary>
	public class BetButton : MonoBehaviour
	{
		public int betValue;
		public float clickScale = 1.2f;
		public float clickTime = 0.1f;

		public void OnClickAnimation()
		{
			// Grows and comes back once.
			HOTween.To(transform, clickTime, new TweenParms()
				.AutoKill(true)
				.Loops(2, LoopType.Yoyo)
				.NewProp("localScale", transform.localScale * clickScale));
		}
	}
}
