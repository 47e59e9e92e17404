/*
 * Central table of shared constants for the game. It holds string keys named for configuration
 * lookups, deck rule names, sprite names, UI labels and messages, and event category, action and
 * label strings prefixed GA_. It also holds fixed numeric tuning values. Every member is a
 * compile-time const except currentVariantIndex, which is a mutable static shared by all code that
 * reads it. Because const values are compiled into the code that uses them, changing one means
 * rebuilding every caller.
 */
using UnityEngine;

public static class GameCoreData
{
	/// <summary>
	/// Keys carrying the "sc-" prefix, grouped apart from the per-variant keys below.
	/// </summary>
	public const string VPCONFIGKEY = "sc-videopoker";
	public const string MOREGAMESCONFIGKEY = "sc-more-games";
	public const string RATEUSCONFIGKEY = "sc-rate-us";
	public const string VIDEOADSCONFIGKEY = "sc-adsVideoConfig";

	public const string VERSIONKEY = "Version";
	public const string STARTBALANCEKEY = "StartingBalance";

	/// <summary>
	/// Field names, as their KEY suffix suggests, for entries inside each rules variant; the
	/// spelling must match the data exactly, case included.
	/// </summary>
	public const string VARIANTKEY = "RulesVariants";
	public const string IDKEY = "id";
	public const string NAMEKEY = "Name";
	public const string NAMEBASICKEY = "BasicName";
	public const string BETSKEY = "Bets";
	public const string BASEWAGERSKEY = "BaseWagers";
	public const string PAYOUTKEY = "PayoutTable";
	public const string TAGKEY = "Tag";
	public const string VALUESKEY = "Values";

	public const string DECKRULESKEY = "DeckRules";

	public const string VIPPOINTSKEY = "VipPoints";
	public const string GOLDCARDSINPLAY = "GoldCards";

	public const string BONUSGAMEKEY = "Bonusgame";
	public const string BONUSGAMEMULTIKEY = "StarBonusMultiplicator";
	public const string BONUSGAMERULESKEY = "DealRulesHighCard";
	public const string BONUSHILOMULTIPLIERSKEY = "HiLoMultipliers";
	public const int STARBONUSCOUNT = 5;
	public const int CARDS = 5;
	public const int RULESNUM = 5;

	public const string BUSTOUTWHEELKEY = "BustOutEvent";
	public const string HOWTOPLAYKEY = "HowToPlayText";

	/// <summary>
	/// DeckData's constructor compares its rule strings with these texts exactly, so editing any of
	/// them changes which deck gets built; an unmatched name gets the plain 52-card deck.
	/// </summary>
	public const string _52DeckKEY = "52";
	public const string _1JokerKEY = "1 Joker";
	public const string _2JokerKEY = "2 Jokers";
	public const string _2AllWildKEY = "All 2s are Wild";
	public const string _AcesWildKEY = "Aces Wild";

	public const string SPRITECARDBACK = "CardBack";
	public const string SPRITECARDBACKNOPATTERN = "CardBack_nopattern";

	public const int GOLDCARDMULTIPLIER = 3;
	public const int HILOGAMEHANDSLIMIT = 1;
	public const int HICARDGAMEHANDSLIMIT = 4;
	public const int TOPCOMBOFANFARECOUNT = 2;

	public const int PAYOUTBONUSINDEXFXFROMPOS = 0;
	public const int PAYOUTWINNINGSINDEXFXFROMPOS = 1;
	public const int PAYOUTBALANCEINDEXFXTOPOS = 0;

	public const int WINNINGAMOUNTBASENUMBER = 50;

	public const float SCALEDELTAFORHANDINFO = 0.14f;


	public const string DEALKEY = "DEAL";
	public const string DRAWKEY = "DRAW";
	public const string DOUBLEKEY = "DOUBLE ";
	public const string PUSHKEY = "PUSH = ";
	public const string WINEQUALKEY = "WIN = ";
	public const string LOSEKEY = "LOSE";
	public const string BUSTKEY = "BUST";
	public const string RETURNKEY = "Returning in ";
	public const string SELECTKEY = "SELECT";
	public const string PICKUPKEY = "";
	public const string BACKKEY = "BACK";
	public const string CASHOUTKEY = "CASH OUT";
	public const string WINNERKEY = "WINNER!";

	/// <summary>
	/// FREECHIPSMSGKEY and OUTOFCHIPSMSGKEY carry the same text but are separate constants, so
	/// editing one leaves the other as it is.
	/// </summary>
	public const string FREECHIPSMSGKEY = "OUT OF CHIPS";

	public const string OUTOFCHIPSMSGKEY = "OUT OF CHIPS";
	/// <summary>
	/// The same holds for the two free-chips button labels.
	/// </summary>
	public const string BUTTONFREECHIPS = "FREE CHIPS";
	public const string BUTTONFREECHIPSCOLLECT = "FREE CHIPS";

	public const string HIGHMODELABEL = "High Card Wins";
	/// <summary>
	/// The "\n" splits each description across two lines of display text.
	/// </summary>
	public const string HIGHMODEDESC = "Pick a Higher Card & Win!\nGet 5 in row for a Bonus Jackpot.";
	public const string HILOMODELABEL = "High/Low Bonus";
	public const string HILOMODEDESC = "Is the next card Higher or Lower?\nGuess all 4 and win big!";

	public const string VPBASICSKEY = "Video Poker Basics";
	public const string VPHANDSKEY = "Standard Poker Hands";


	public const string GA_CATEGORY = "GameEvents";
	public const string GA_EVENT_GAMEVARIANT = "GameVariantPlayed";
	public const string GA_EVENT_BONUSGAME = "BonusGamePlayed";

	public const string GA_EVENT_TIMEOFGAMEPLAY = "TimePlayed";
	/// <summary>
	/// Written as 1*1000, which the compiler folds to the long value 1000.
	/// </summary>
	public const long GA_EVENT_GAMEPLAYINTERVALCHECK = 1*1000;

	public const string GA_EVENT_FREECHIPS = "FreeChipsTapped";


	public const string GA_CATEGORY_MENU = "Menu";
	public const string GA_ACTION_LOBBY = "Lobby";
	public const string GA_ACTION_MOREGAMES = "More Games";
	public const string GA_ACTION_RATEGAME = "Rate Game";
	public const string GA_LABEL_GAME = "Game";

	public const string GA_LABEL_CLOSE = "Close";
	public const string GA_LABEl_YES = "Yes";


	public const string GA_CATEGORY_SETTINGS = "Settings";
	public const string GA_ACTION_SFX = "SFX";
	public const string GA_ACTION_MUSIC = "Music";
	public const string GA_ACTION_NOTIF = "Notifications";
	public const string GA_ACTION_EMAIL = "Email";


	public const string GA_CATEGORY_LOBBY = "Lobby";
	public const string GA_ACTION_GAME = "Game";
	public const string GA_ACTION_HELP = "Help";


	public const string GA_LABEL_GAMENAME = "Game Name";


	public const string GA_CATEGORY_GAME = "Game";
	public const string GA_CATEGORY_WINNINGHAND = "Winning Hands";
	public const string GA_ACTION_DEAL = "Deal";
	public const string GA_ACTION_MAXBET = "Max Bet";
	public const string GA_ACTION_WIN = "Win";
	public const string GA_ACTION_LOSE = "Lose";


	public const string GA_CATEGORY_ADS = "Ads";
	public const string GA_ACTION_BUSTOUT = "Bust Out";
	public const string GA_ACTION_WHEELSPIN = "Wheel Spin";
	public const string GA_ACTION_REWARD = "Reward";

	public const string GA_ACTION_VIDEOSERVED = "Video Impression";
	public const string GA_ACTION_VIDEOWATCHED = "Video Completion";
	public const string GA_ACTION_HOUSEADS = "House Ad";


	/// <summary>
	/// Holds the literal name text, parentheses included.
	/// </summary>
	public const string UI_EXTRA = "TeoCanvas(updated) (3dcards)";
	public const string UI_MAIN = "User Interface";


	public const string LOADINGKEY = "LOADING...";
	public const string NOINTERNETKEY = "NO INTERNET CONNECTION";


	/// <summary>
	/// The only member that is neither const nor readonly: one value shared by the whole process,
	/// starting at 0.
	/// </summary>
	public static int currentVariantIndex = 0;
}
