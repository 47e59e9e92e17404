/*
 * Empty state behaviour with no overrides, so attaching it adds nothing.
 */
using UnityEngine;

public class CharmDescriptionOnScreenState : StateMachineBehaviour {
}
