/*
 * Parses the video poker rules config into one RulesData per game variant, then drives bet
 * selection on the chosen variant. LoadConfig uses the fetched config when its version is at least
 * the bundled one, and otherwise uses the bundled RulesPayoutData. It decodes the shared top-level
 * sections first, because the per-variant pass reads them. It then loops over "RulesVariants": the
 * Config* helpers write scratch fields, and the loop reads those fields back into each RulesData.
 * After all variants are built, LoadCallback receives the first variant's start balance.
 * SetCurrentVariant, SetBet and the bet helpers work on currentRules and report through the update
 * callbacks.
 */
using System.Collections;
using UnityEngine;
using VPMiniJSON = VP.MiniJSON;
using System;

public class RulesDataController : MonoBehaviour {

    public TextAsset RulesPayoutData;

    // Rule data loaded from json config file
    protected RulesData[] allRules;

    /// <summary>
    /// Stays null until SetCurrentVariant or SetDefaultVariant runs, and the bet methods
    /// dereference it.
    /// </summary>
    private RulesData currentRules;

    
    private Hashtable rulesParams;

    #region Delegate Callbacks
    /// <summary>
    /// SetCurrentVariant checks the update callbacks for null, but SetBet calls all three directly,
    /// and LoadConfig always calls LoadCallback, so these must be assigned before loading or
    /// betting.
    /// </summary>
    public UpdateCallback UpdateAmount;
    public UpdateCallback UpdateBetRow;
    public UpdateCallbackW UpdateBetMultiplier;
    public UpdateCallback LoadCallback;
    #endregion

    #region Trash temp variables
    /// <summary>
    /// These scratch fields are written by the Config* helpers and read by LoadConfig. Gold cards,
    /// VIP points, the bonus arrays and the high-card rules are filled once per load, and the same
    /// arrays go to every variant. The per-variant helpers allocate new arrays on each pass.
    /// </summary>
    private ArrayList vipPointsParamsList;
    private ArrayList goldCardParamsList;

    private int[] vipPoints;
    private int[] goldCards;

    private ArrayList betObjectsValues;
    private CardComboTypeData[] rulesBetsPayout;

    private ArrayList baseWagersValues;
    private BetData baseWagers;

    private ArrayList deckRulesValues;
    private string[] deckRules;

    private string bonusGame;
    private string howToPlayText;

    private ArrayList bonusGameStarMultiplicatorParamsList;
    private int[] bonusGameStarMultiplicator;

    private float[] bonushiloMultipliers;

    private ArrayList deckRulesHighCardParamsList;
    private Hashtable[] deckRulesHighCard;

    private ArrayList bustOutWheelParamsList;
    private Hashtable[] bustOutWheelParams;

    private Hashtable ruleTemp;

    private int[] tempVal;
    #endregion

    #region Public properties

    public RulesData CurrentRules
    {
        get { return currentRules; }
    }

    public int StartBalance
    {
        // Requires a finished LoadConfig with at least one variant; the float start balance is
        // truncated, so 1500.9 becomes 1500.
        get { return (int)allRules[0].StartBalance; }
    }

    #endregion
    private void Start()
    {
        // Config errors reach SecureConfigError, which reloads from the bundled rules.
        SecureConfig.Instance.SecureConfigErrorEvent += SecureConfigError;
    }

    private void SecureConfigError(bool fromNetwork, int resultCode)
    {
        LoadConfig(null);
    }

    /// <summary>
    /// Loads config. 
    /// If cofing is existing and not older than the local one takes it. 
    /// Else loading base config from local file.
    /// </summary>
    /// <param name="config"> config </param>
    public void LoadConfig(string config)
    {

        // The remote config is kept only when ConfigRulesVersion finds its version not lower than
        // the bundled one; a null config goes straight to the bundled text.
        if (config != null)
        {
            if (!ConfigRulesVersion(config))
            {
                config = RulesPayoutData.text;
                Debug.LogWarning(" <<<<<<<<<<< Dev Note: Update Rules config on the Server!  >>>>>>>>>>>>>");
            }
        }
        else {
            config = RulesPayoutData.text;
        }

        rulesParams = VPMiniJSON.jsonDecode(config) as Hashtable;

        // These three read top-level sections once per load, and they must run before the loop
        // because ConfigPayoutTable hands vipPoints to each payout row.
        ConfigGoldCards();
        ConfigVipPoints();
        ConfigBonusGameVars();

        // "RulesVariants" must hold at least one entry, since LoadCallback and StartBalance both
        // read allRules[0].
        ArrayList rulesNameList = rulesParams["RulesVariants"] as ArrayList;
        allRules = new RulesData[rulesNameList.Count];

        for (int i = 0; i < rulesNameList.Count; i++)
        {
            ruleTemp = rulesNameList[i] as Hashtable;

            // Each helper below reads the ruleTemp set just above. ConfigBustOutWheelVars is the
            // exception: it reads the top-level "BustOutEvent" list, so every variant gets its own
            // array holding the same entries.
            ConfigPayoutTable();

            ConfigBaseWagers();

            ConfigRuleTags();

            ConfigBonusGame();

            ConfigBustOutWheelVars();

            ConfigHelpText();

            // ConfigBalance reads the top-level "StartingBalance", so every variant gets the same
            // start balance.
            allRules[i] = new RulesData(
                                        ruleTemp["Name"].ToString(),
                                        rulesBetsPayout,
                                        baseWagers,
                                        deckRules,
                                        goldCards,
                                        bonusGame,
                                        bonusGameStarMultiplicator,
                                        bonushiloMultipliers,
                                        deckRulesHighCard,
                                        bustOutWheelParams,
                                        howToPlayText,
                                        ConfigBalance()
                                        );
        }

        LoadCallback((int)allRules[0].StartBalance);
    }

    public void LoadConfig()
    {
        // Hands the string overload of LoadConfig to SecureConfigHelper.getConfig as the callback
        // for the "sc-videopoker" config.
        SecureConfigHelper.getConfig("sc-videopoker", LoadConfig);
    }
    /// <summary>
    /// Deserialize gold cards config
    /// </summary>
    protected void ConfigGoldCards() {

        goldCardParamsList = rulesParams["GoldCards"] as ArrayList;
        goldCards = new int[goldCardParamsList.Count];
        for (int i = 0; i < goldCardParamsList.Count; i++) {
            // Each entry goes through ToString and int.Parse, so gold card values must be whole
            // numbers.
            goldCards[i] = int.Parse(goldCardParamsList[i].ToString());
        }
    }
    /// <summary>
    /// Deserialize vip points config
    /// </summary>
    protected void ConfigVipPoints() {

        vipPointsParamsList = rulesParams["VipPoints"] as ArrayList;
        vipPoints = new int[vipPointsParamsList.Count];
        for (int i = 0; i < vipPointsParamsList.Count; i++) {
            vipPoints[i] = int.Parse(vipPointsParamsList[i].ToString());
        }
    }

    /// <summary>
    /// Deserialize Payout Table for current game Variant
    /// </summary>
    protected void ConfigPayoutTable() {

        // Each payout row needs "Values", "Name" and "Tag"; "BasicName" is optional and becomes an
        // empty string when absent.
        betObjectsValues = ruleTemp["PayoutTable"] as ArrayList;
        rulesBetsPayout = new CardComboTypeData[betObjectsValues.Count];
        for (int j = 0; j < betObjectsValues.Count; j++)
        {
            Hashtable betPayoutTypeValue = betObjectsValues[j] as Hashtable;
            ArrayList cardComboValues = betPayoutTypeValue["Values"] as ArrayList;
            PayoutData tempData = new PayoutData();
            // tempVal gets a new array for every row, so rows never share one values array.
            tempVal = new int[cardComboValues.Count];
            for (int index = 0; index < cardComboValues.Count; index++)
            {
                tempVal[index] = int.Parse(cardComboValues[index].ToString());
            }
            tempData.SetBetName(betPayoutTypeValue["Name"].ToString());
            tempData.SetBetValues(tempVal);

            tempData.SetVipPointsPayout(vipPoints);

            // Enum.Parse requires "Tag" to name a Hands member with matching case, and throws
            // otherwise.
            CardComboTypeData tempCardCombo = new CardComboTypeData((Hands)Enum.Parse(typeof(Hands), betPayoutTypeValue["Tag"].ToString()),
                                                                                        tempData,
                                                                                        betPayoutTypeValue["Name"].ToString(),
                                                                                        betPayoutTypeValue.ContainsKey("BasicName") ? betPayoutTypeValue["BasicName"].ToString() : string.Empty);

            rulesBetsPayout[j] = tempCardCombo;
        }
    }

    /// <summary>
    /// Deserialize BaseWagers. 
    /// </summary>
    protected void ConfigBaseWagers() {

        baseWagersValues = ruleTemp["BaseWagers"] as ArrayList;
        // Wagers keep their config order, and SetBet indexes them by bet multiplier: with wagers
        // [1,2,3,4,5], SetBet(2) reports 3 through UpdateAmount.
        tempVal = new int[baseWagersValues.Count];
        baseWagers = new BetData();
        for (int j = 0; j < baseWagersValues.Count; j++)
        {
            tempVal[j] = int.Parse(baseWagersValues[j].ToString());
        }
        baseWagers.SetBetValues(tempVal);
    }

    /// <summary>
    /// Deserilaze Deal Rules tags for current game Video Poker Variant.
    /// </summary>
    protected void ConfigRuleTags() {
        deckRulesValues = ruleTemp["DeckRules"] as ArrayList;
        deckRules = new string[deckRulesValues.Count];
        for (int j = 0; j < deckRulesValues.Count; j++)
        {
            deckRules[j] = deckRulesValues[j].ToString();
        }
    }
    /// <summary>
    /// Deserialize Game Bonus type for current Variant Game.
    /// </summary>
    protected void ConfigBonusGame() {
        bonusGame = ruleTemp["Bonusgame"].ToString();
    }
    /// <summary>
    /// Deserialize starting balance from config.
    /// </summary>
    /// <returns>game balance</returns>
    protected float ConfigBalance()
    {
        // Parsed as a float; StartBalance and LoadConfig later cast it to int.
        return float.Parse(rulesParams["StartingBalance"].ToString());
    }
    /// <summary>
    /// Deserialize StarBonus multiplicators, HiLo multipliers and deal rules for HighCard rule.
    /// </summary>
    protected void ConfigBonusGameVars() {

        bonusGameStarMultiplicatorParamsList = rulesParams["StarBonusMultiplicator"] as ArrayList;
        bonusGameStarMultiplicator = new int[bonusGameStarMultiplicatorParamsList.Count];
        for (int i = 0; i < bonusGameStarMultiplicatorParamsList.Count; i++)
        {
            bonusGameStarMultiplicator[i] = int.Parse(bonusGameStarMultiplicatorParamsList[i].ToString());
        }
        // The star list is fully consumed by this point, so the same scratch field is reused to
        // read "HiLoMultipliers" as floats.
        bonusGameStarMultiplicatorParamsList = rulesParams["HiLoMultipliers"] as ArrayList;
        bonushiloMultipliers = new float[bonusGameStarMultiplicatorParamsList.Count];
        for (int i = 0; i < bonusGameStarMultiplicatorParamsList.Count; i++)
        {
            bonushiloMultipliers[i] = float.Parse(bonusGameStarMultiplicatorParamsList[i].ToString());
        }
        deckRulesHighCardParamsList = rulesParams["DealRulesHighCard"] as ArrayList;
        deckRulesHighCard = new Hashtable[deckRulesHighCardParamsList.Count];
        for (int i = 0; i < deckRulesHighCardParamsList.Count; i++)
        {
            // Entries that are not JSON objects become null through the as cast.
            deckRulesHighCard[i] = deckRulesHighCardParamsList[i] as Hashtable;
        }
    }
    /// <summary>
    /// Deserliaze Bust Out mode wheel varibles
    /// </summary>
    protected void ConfigBustOutWheelVars() {
        bustOutWheelParamsList = rulesParams["BustOutEvent"] as ArrayList;
        bustOutWheelParams = new Hashtable[bustOutWheelParamsList.Count];
        for (int i = 0; i < bustOutWheelParamsList.Count; i++)
        {
            bustOutWheelParams[i] = bustOutWheelParamsList[i] as Hashtable;
        }
    }
    /// <summary>
    /// Deserialize help text message.
    /// </summary>
    protected void ConfigHelpText() {
        howToPlayText = ruleTemp["HowToPlayText"].ToString();
    }

    /// <summary>
    /// Sets current Rules variant. Take default variant if 
    /// current variant is incorrect. Loads start payout.
    /// </summary>
    public void SetCurrentVariant()
    {
        // An out-of-range index is logged and written back as 0, so later readers of GameCoreData
        // agree with the variant chosen; for example, index 5 with 3 variants selects variant 0.
        if (GameCoreData.currentVariantIndex >= allRules.Length || GameCoreData.currentVariantIndex < 0)
        {
            Debug.LogErrorFormat("Error: attempt to set variant {0}, there are {1} variants", GameCoreData.currentVariantIndex, allRules.Length);
            GameCoreData.currentVariantIndex = 0;
        }

        currentRules = allRules[GameCoreData.currentVariantIndex];

        if (UpdateAmount != null)
        {
            // Reports the wager at the wager data's own currentBetMultiplier, not at CurrentBet.
            UpdateAmount(currentRules.BaseWagers.BetValues[currentRules.BaseWagers.currentBetMultiplier]);
        }

        if (UpdateBetRow != null)
        {
            UpdateBetRow(currentRules.BaseWagers.currentBetMultiplier);
        }
    }

    /// <summary>
    /// Sets base variant.
    /// </summary>
    public void SetDefaultVariant() {
        // Unlike SetCurrentVariant, this leaves GameCoreData.currentVariantIndex unchanged and
        // fires no callbacks.
        currentRules = allRules[0];
    }

    /// <summary>
    /// Gets the variant rule name by index.
    /// </summary>
    /// <returns>The variant name.</returns>
    /// <param name="index">Index of variant.</param>
    public string GetVariantName(int index) {
        // There is no bounds check, so an index outside allRules throws.
        return allRules[index].RuleName;
    }

    /// <summary>
    /// Inbcrease the bet by one step.
    /// </summary>
    public void IncreaseBet() {
        // No bound is applied here. SetBet receives the value read back from CurrentBet and
        // indexes BetValues with it, so callers must keep the step within the wager count.
        currentRules.CurrentBet++;
        SetBet(currentRules.CurrentBet);

    }

    /// <summary>
    /// Decrease the bet by one step.
    /// </summary>
    public void DecreaseBet() {
        currentRules.CurrentBet--;
        SetBet(currentRules.CurrentBet);
    }

    /// <summary>
    /// Sets the max bet multiplier.
    /// </summary>
    public void MaximizeBet() {
        // The fixed multiplier 4 means the variant needs at least five base wagers for the lookup
        // in SetBet.
        currentRules.CurrentBet = 4;
        SetBet(currentRules.CurrentBet, true);
    }

    /// <summary>
    /// Sets the bet multiplier.
    /// </summary>
    /// <param name="val">New bet multiplier value.</param>
    public void SetBet(int val, bool max = false) {
        currentRules.CurrentBet = val;
        UpdateAmount(currentRules.BaseWagers.BetValues[val]);
        UpdateBetRow(val);
        UpdateBetMultiplier(val, max);
    }

    /// <summary>
    /// Gets the index of combo in current rules.
    /// </summary>
    /// <returns>The index of combo.</returns>
    /// <param name="c">C.</param>
    public int GetIndexOfCombo(CardComboTypeData c) {

        // Compares with ==; a miss returns 0, which looks the same as a match at index 0.
        for (int i = 0; i < currentRules.ComboTypes.Length; i++)
        {
            if (currentRules.ComboTypes[i] == c)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Checks whether config version is not older than the local one.
    /// </summary>
    /// <param name="config">Config data</param>
    protected bool ConfigRulesVersion(string config) {
        float config_Ver = 0;
        float local_Ver = 0;
        Hashtable rulesParams_Temp = VPMiniJSON.jsonDecode(config) as Hashtable;
        // Both configs must carry "Version". They are compared as floats with >=, so 2.0 against
        // 2.0 keeps the remote config and 1.9 against 2.0 rejects it.
        config_Ver = float.Parse(rulesParams_Temp["Version"].ToString());
        rulesParams_Temp = VPMiniJSON.jsonDecode(RulesPayoutData.text) as Hashtable;
        local_Ver = float.Parse(rulesParams_Temp["Version"].ToString());
        Debug.Log(config_Ver);
        Debug.Log(local_Ver);
        return config_Ver >= local_Ver;

    }
}
