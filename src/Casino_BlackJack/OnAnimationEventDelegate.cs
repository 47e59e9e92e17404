/*
 * A callback type with no arguments and no return value, for animation events.
 */
namespace Casino_BlackJack
{
	public delegate void OnAnimationEventDelegate();
}
