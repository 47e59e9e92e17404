using UnityEngine;

/// <summary>
/// The card laid in the 3D card row: it keeps its place in the row and marks wild cards and the
/// aces or eights of a winning hand.
/// </summary>
public class CardView3D : CardView
{
	[SerializeField] protected GameObject wildMark;
	[SerializeField] protected GameObject acesOrEightsMark;

	public float FlipAnimTime = 0.25f;

	/// <summary>
	/// Settles the card at its place in the row: unturned and at full size.
	/// </summary>
	public void SetInitPos()
	{
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}

	public void SetWild(bool show)
	{
		wildMark.SetActive(show);
	}

	public void SetAcesOrEights(bool show)
	{
		acesOrEightsMark.SetActive(show);
	}
}
