using UnityEngine;

namespace Casino_BlackJack
{
	/// <summary>
	/// A variant's table background: BetVariantsData fills its colours, minimum bet and deck name.
	/// </summary>
	public class GameTableBJ : MonoBehaviour
	{
		public tk2dSprite BackgroundPattern;
		public tk2dSprite BackgroundSpotlight;
		public tk2dTextMesh MinBetAmount;
		public tk2dTextMesh DeckName;
	}
}
