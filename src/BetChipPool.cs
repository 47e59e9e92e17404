/*
 * Holds inspector-assigned chip prefabs, their pool sizes and the transform pooled chips sit
 * under.
 */
using UnityEngine;

public class BetChipPool : MonoBehaviour {
	public Transform[] BetChips;
	public int[] BetChipsPoolAmount;
	public Transform ChipPoolTransform;
}
