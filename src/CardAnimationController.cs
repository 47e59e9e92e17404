using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CardAnimationController : MonoBehaviour
{
	[Header ("Timing for cards")]
	public float flipTime = 0.25f; //Time while flipping should happen

	protected CardView[] CurrentCards; //So starting deck could be modified
	protected List<int> cardsIndexesToOperate; //Indexes to operate at dealCards or flip animations
	protected Action<int> currentActions; //action, wich should call on target to operate
	protected Action currentCallback; //wich should be called at the end of animation sequence
	protected float extraDelay;

	/// <summary>
	/// Throws if index is outside CurrentCards.
	/// </summary>
	public CardView ReturnCard (int index)
	{
		return CurrentCards[index];
	}

	private void SetCards (CardView[] cardsToSet)
	{
        CurrentCards = cardsToSet;
	}

	public void DealCards (List<int> cardIndexes, Action<int> actionsToDo, Action callback, float extraDelay = 0)
	{
		// The index list is copied, so later changes to the caller's list do not affect a sequence
		// that is already running.
		cardsIndexesToOperate = new List<int>(cardIndexes);
		currentActions = actionsToDo;
		currentCallback = callback;
		this.extraDelay = extraDelay;
		StartCoroutine (DoAnimations (cardsIndexesToOperate, currentActions, currentCallback, extraDelay));
	}

	/// <summary>
	/// The wait comes after every card, including the last. For example, 5 cards at 0.25 s means
	/// the callback runs 1.25 s plus extraDelay after the start.
	/// </summary>
	protected IEnumerator DoAnimations (List<int> cardsIndexesToOperate, Action<int> currentActions, Action currentCallback, float extraDelay)
	{
		for (int i = 0; i < cardsIndexesToOperate.Count; i++)
		{
			currentActions(cardsIndexesToOperate[i]);
			yield return new WaitForSeconds(flipTime);
		}
		if (currentCallback != null)
		{
			yield return new WaitForSeconds(extraDelay);
			currentCallback();
		}
	}
}
