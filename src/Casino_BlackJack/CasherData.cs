using UnityEngine;
using System.Collections.Generic;

namespace Casino_BlackJack
{
	/// <summary>
	/// A data type that handles processing player bets
	/// </summary>
	public class CasherData
	{
		public List<int> chips;
		/// <summary>
		/// Initializes a new instance of the <see cref="Casino_BlackJack.CasherData"/> class
		/// </summary>
		/// <param name="chips">
		/// The denominations of chips a player is allowed to use to bet
		/// </param>
		public CasherData(List<int> chips)
		{
			this.chips = chips;
		}
		
		/// <summary>
		/// Gets the bet as chips of the supplied value
		/// </summary>
		/// <returns>
		/// The bet.
		/// </returns>
		/// <param name='value'>
		/// Value.
		/// </param>
		public BetData GetBet(int value)
		{
			List<int> chips = this.ConvertBetValueToChips(value);
			return new BetData(value, chips);
		}
		
		/// <summary>
		/// Converts a normal int value into the minimum amount of the chips we have
		/// </summary>
		/// <returns>
		/// The bet value to chips.
		/// </returns>
		/// <param name='value'>
		/// Value.
		/// </param>
		public List<int> ConvertBetValueToChips(int value)
		{
			List<int> ret = new List<int>();
			List<int> rev = new List<int>(chips);
			rev.Reverse();
			
			foreach(int chip in rev)
			{
				ret.AddRange(GetChipsOfOneDenomination(value, chip));
				value = value % chip;
				if(value <= 0)
				{
					break;
				}
			}
			
			return ret;
		}

		/// <summary>
		/// Returns a list of a bunch of chips of one denomination that add up to the value. This list, 
		/// could either be size 0 if the chip is too big, or contain the equal amount of chips
		/// in the list. For example: getChipsOfOneDenom(100, 1) will return a list of 100 chips,
		/// but get ChipsOfOneDenom(100, 1000) will return an empty list
		/// </summary>
		/// <returns>
		/// The chips of one denomination.
		/// </returns>
		/// <param name='value'>
		/// Value.
		/// </param>
		/// <param name='chip'>
		/// The denomination we want to print.
		/// </param>
		private List<int> GetChipsOfOneDenomination(int value, int chip)
		{
			List<int> ret = new List<int>();
			int number = value/chip;
			for(int i=0;i<number;i++)
			{
				ret.Add(chip);
			}

			return ret;
		}

		/// <summary>
		/// Convert a bet value into a valid bet value based on the denominations available.
		/// For example if we have 2 chip values, Chip5=5 and Chip100=100 and someone bets
		/// anything from 5 to 9, the betValue they get is 5. If someone bets 10 - 14 they 
		/// get a value of 10 and so on.
		/// </summary>
		/// <returns>The bet value to valid bet value.</returns>
		/// <param name="value">Value.</param>
		public int ConvertBetValueToValidBetValue(int value)
		{
			int ret = 0;
			List<int> rev = new List<int>(chips);
			rev.Reverse();
			
			foreach(int chip in rev)
			{
				ret += GetBetChipOfOneDenomination(value, chip);
				value = value % chip;
				if(value <= 0)
				{
					break;
				}
			}
			
			return ret;
		}
		
		/// <summary>
		/// Gets the amount covered by chips of one denomination. For example getBetChipOfOneDenom(100, 25)
		/// would result in 100.
		/// </summary>
		/// <returns>
		/// The bet chip of one denomination.
		/// </returns>
		/// <param name='value'>
		/// Bet value.
		/// </param>
		/// <param name='chip'>
		/// Chip.
		/// </param>
		private int GetBetChipOfOneDenomination(int value, int chip)
		{
			int chipAllowed = 0;
			int number = value/chip;
			for(int i=0;i<number;i++)
			{
				chipAllowed += chip;
			}
			
			return chipAllowed;
		}
		
		/// <summary>
		/// Gets the minimum chip value possible.
		/// </summary>
		/// <returns>
		/// The minimum chip value.
		/// </returns>
		public int GetMinChipValue()
		{
			return chips[0];
		}
	}
}
