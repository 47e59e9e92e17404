/*
 * Maps each ChipValues enum member to its amount for table games. chipValues holds the
 * denominations a table offers and is serializable, so it can be set in the Unity inspector.
 */
using UnityEngine;

namespace Casino_TableGames
{
	[System.Serializable]
	public class BetChipsData
	{
		public ChipValues[] chipValues;
		
		#region Public Methods
		static public int ReturnChipValue(ChipValues chipValue)
		{
			int retValue = 0;
			
			switch(chipValue)
			{
			case ChipValues.Chip5:
				retValue = 5;
				break;
			case ChipValues.Chip25:
				retValue = 25;
				break;
			case ChipValues.Chip100:
				retValue = 100;
				break;
			case ChipValues.Chip500:
				retValue = 500;
				break;
			case ChipValues.Chip1000:
				retValue = 1000;
				break;
			case ChipValues.Chip5000:
				retValue = 5000;
				break;
			case ChipValues.Chip10k:
				retValue = 10000;
				break;
			case ChipValues.Chip100k:
				retValue = 100000;
				break;
			case ChipValues.Chip500k:
				retValue = 500000;
				break;
			case ChipValues.Chip1m:
				retValue = 1000000;
				break;
			// Any unlisted value returns 0.
			default:
				break;
			}
			
			return retValue;
		}
		
		#endregion
	}
}
