namespace Casino_BlackJack
{
	/// <summary>
	/// Receives the chips won on the bonus wheel.
	/// </summary>
	public delegate void OnSpinComplete(long winAmount);

	public static class DailySpinManager
	{
		/// <summary>
		/// The bonus wheel's states, in the order BlackjackWheelSpinManager moves through them.
		/// </summary>
		public enum DailySpinStates
		{
			WAITING_FOR_CONFIG,
			OFF,
			RESETTING_WHEEL,
			WHEEL_MOVING_IN,
			WAITING_TO_SPIN,
			WHEEL_SPINNING,
			SHOW_SPIN_COMPLETE,
			SHOW_AWARD
		}
	}
}
