using UnityEngine;

namespace Casino_BlackJack
{
	/// <summary>
	/// The row of chip buttons: scales it to the screen's aspect and enables the chips that the
	/// balance covers.
	/// </summary>
	public class BetListGrid : MonoBehaviour
	{
		/// <summary>
		/// The aspect the row is laid out for; narrower screens shrink it.
		/// </summary>
		public float DesignWidthAspect = 16f;
		public float DesignHeightAspect = 9f;

		/// <summary>
		/// The screen's aspect in lowest terms (1024 x 768 gives 4 and 3), set by Scale.
		/// </summary>
		[System.NonSerialized]
		public float WidthAspect;
		[System.NonSerialized]
		public float HeightAspect;

		private BetButton[] m_bets = new BetButton[0];

		public void Scale()
		{
			int width = Screen.width;
			int height = Screen.height;
			int a = width;
			int b = height;
			while (b != 0)
			{
				int r = a % b;
				a = b;
				b = r;
			}
			WidthAspect = width / a;
			HeightAspect = height / a;
			float scale = Mathf.Min(1f, (WidthAspect / HeightAspect) / (DesignWidthAspect / DesignHeightAspect));
			transform.localScale = new Vector3(scale, scale, 1f);
		}

		/// <summary>
		/// Collects the chip buttons now parented under this grid.
		/// </summary>
		public void PrepareBets()
		{
			m_bets = GetComponentsInChildren<BetButton>(true);
		}

		public void EnableBets(int playerBalance)
		{
			foreach (BetButton bet in m_bets)
			{
				bet.GetComponent<tk2dUIItem>().enabled = bet.betValue <= playerBalance;
			}
		}
	}
}
