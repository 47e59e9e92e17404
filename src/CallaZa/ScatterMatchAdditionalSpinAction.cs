/*
 * Grants extra free spins by counting the reels that land showing a configured scatter symbol
 * during each spin. The count resets at spin start and grows as reels land. At spin complete the
 * count is looked up in the spins-per-match table to add spins to the FreeSpinsBehavior.
 */
using System;
using UnityEngine;
using TorvoNo;

namespace CallaZa
{
	[RequireComponent (typeof (SlotBehavior), typeof (FreeSpinsBehavior))]
	public class ScatterMatchAdditionalSpinAction : MonoBehaviour, SpinStartAction, ReelLandedAction, SpinCompleteAction, CompletableGameplayAction
	{
		[SerializeField] private uint SymbolId;
		[SerializeField] private SpinsPerMatch[] SpinsPerMatch;
		[SerializeField] private int SpinStartPriority;
		[SerializeField] private int ReelLandedPriority;
		[SerializeField] private int SpinCompletePriority;

		private FreeSpinsBehavior FreeSlot;
		private int MatchCount;

		private void Awake()
		{
			FreeSlot = GetComponent <FreeSpinsBehavior> ();
			// Throws when the component awakes if the configured id is not a scatter, so a wrong
			// setup stops here rather than miscounting later.
			if (!GetComponent<SlotBehavior>().SymbolForId(SymbolId).IsScatter) {
				throw new InvalidProgramException("must specify a scatter symbol id");
			}
		}

		bool CompletableGameplayAction.Complete
		{
			get { return true; }
		}

		void SpinStartAction.OnSpinStart()
		{
			MatchCount = 0;
		}

		int SpinStartAction.Priority
		{
			get { return SpinStartPriority; }
		}

		void ReelLandedAction.OnReelLanded(int reel, Symbol[] symbols, bool slammed)
		{
			// The break makes each reel add at most one, even if it shows the symbol in several
			// rows.
			foreach (Symbol symbol in symbols) {
				if (symbol.Id == SymbolId) {
					MatchCount += 1;
					break;
				}
			}
		}

		int ReelLandedAction.Priority
		{
			get { return ReelLandedPriority; }
		}

		void SpinCompleteAction.OnSpinComplete()
		{
			AddSpinsForMatchCount(MatchCount);
		}

		int SpinCompleteAction.Priority
		{
			get { return SpinCompletePriority; }
		}
		
		private void AddSpinsForMatchCount(int count)
		{
			// Only an exact count matches; with entries for 3 and 4, a count of 5 adds nothing.
			SpinsPerMatch entry = Array.Find(SpinsPerMatch, c => count == c.MatchCount);
			if (entry != null)
			{
				FreeSlot.AddFreeSpins(entry.Spins);
			}
		}
	}
}
