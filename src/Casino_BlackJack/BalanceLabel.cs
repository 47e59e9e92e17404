using UnityEngine;

namespace Casino_BlackJack
{
	/// <summary>
	/// Shows the player's chip balance from the backend.
	/// </summary>
	[RequireComponent(typeof(ScalableLabel))]
	public class BalanceLabel : MonoBehaviour
	{
		private ScalableLabel m_label;

		void Awake()
		{
			m_label = GetComponent<ScalableLabel>();
		}

		void Update()
		{
			m_label.Text = BackendFactory.GetBackendInstance().GetCurrentBalance().ToString("#,##0");
		}
	}
}
