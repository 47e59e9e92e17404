using Holoville.HOTween;
using UnityEngine;

namespace Casino_BlackJack
{
	/// <summary>
	/// Moves one card from the shoe to its place in a hand. AnimationController keeps one on its
	/// own object for the movement parameters and adds a fresh one per card, which removes itself
	/// when the card lands.
	/// </summary>
	public class AnimationAdvancedDeal : MonoBehaviour
	{
		[System.Serializable]
		public class DeckMovementParameters
		{
			public Vector3 EndScale = Vector3.one;
		}

		public DeckMovementParameters StartDeckMovementParameters = new DeckMovementParameters();

		private Transform m_card;
		private float m_time;
		private float m_delay;
		private EaseType m_ease;
		private Vector3 m_from;
		private Vector3 m_to;
		private System.Action m_onStart;
		private AudioClip m_sfx;
		private System.Action m_onComplete;

		/// <summary>
		/// from is a world position, to a local position under the card's hand. onStart runs when
		/// the move begins (after delay), onComplete when the card has landed.
		/// </summary>
		public void SetParameters(Transform card, float time, float delay, EaseType ease, Vector3 from, Vector3 to, System.Action onStart, AudioClip sfx, System.Action onComplete)
		{
			m_card = card;
			m_time = time;
			m_delay = delay;
			m_ease = ease;
			m_from = from;
			m_to = to;
			m_onStart = onStart;
			m_sfx = sfx;
			m_onComplete = onComplete;
		}

		public void MoveCard()
		{
			m_card.position = m_from;
			HOTween.To(m_card, m_time, new TweenParms()
				.AutoKill(true)
				.Delay(m_delay)
				.Ease(m_ease)
				.Prop("localPosition", m_to)
				.Prop("localScale", StartDeckMovementParameters.EndScale)
				.UpdateType(UpdateType.LateUpdate)
				.OnStart(() =>
				{
					SFXPlayer.Instance.PlayClip(m_sfx);
					if (m_onStart != null)
						m_onStart();
				})
				.OnComplete(() =>
				{
					if (m_onComplete != null)
						m_onComplete();
					Destroy(this);
				}));
		}
	}
}
