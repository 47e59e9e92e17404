using Holoville.HOTween;
using System.Collections;
using UnityEngine;

namespace Casino_BlackJack
{
	/// <summary>
	/// On the dealer's hand: the dealer peeks under the face-down card (child 2: the total display,
	/// then the up card, then the hole card), then one of the two callbacks runs as isBlackjack says.
	/// </summary>
	public class AnimationBlackjackCheck : MonoBehaviour
	{
		[System.NonSerialized]
		public bool isBlackjack;
		public float checkTime = 1f;
		public float peekLift = 10f;

		/// <summary>
		/// Returns the seconds until the callback runs.
		/// </summary>
		public float AnimationCheckForBlackjack(System.Action BlackjackCallback, System.Action NonBlackjackCallback)
		{
			HOTween.To(transform.GetChild(2), checkTime / 2, new TweenParms()
				.AutoKill(true)
				.Loops(2, LoopType.Yoyo)
				.NewProp("localPosition", new Vector3(0, peekLift, 0), true));
			StartCoroutine(EndCheck(isBlackjack ? BlackjackCallback : NonBlackjackCallback));
			return checkTime;
		}

		private IEnumerator EndCheck(System.Action callback)
		{
			yield return new WaitForSeconds(checkTime);
			if (callback != null)
				callback();
		}
	}
}
