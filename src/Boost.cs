/*
 * Describes one timed boost: an amount per effect type, a duration in seconds, and a scope saying
 * where it applies. ConfigBoost fills it from a MiniJSON dictionary, and Activate starts its timer
 * from GameObjectExtensions.GetCurrentTime. IsBoostInScope and GetScopeString both read the Scope
 * string, which takes the form "all", "category_<name>" or "game_<level>". BoostManager keeps the
 * active boosts and sums their effects.
 */
using System.Collections.Generic; 
using System;
using UnityEngine;

public class Boost
{
    /// <summary>
    /// Every effect type starts at 0, which HasEffectType reads as absent, so a config only needs
    /// to list the effects it changes.
    /// </summary>
    public Boost()
    {
        Effects = new Dictionary<EffectType, float>();
        foreach(EffectType type in Enum.GetValues(typeof(EffectType)))
        {
            Effects[type] = 0.0f;
        }

        ID = "test";
        Duration = 20; 

    }

    public void ConfigBoost(Dictionary<string, object> config)
    {
        if(config == null)
        {
            return;
        }

        // The "id", "duration" and "effects" keys are read with the indexer and must be present,
        // since a missing key throws.
        ID = config["id"] as string;
        // MiniJSON gives whole numbers as long and decimals as double; a decimal is cut to whole
        // seconds.
        double? duration = config["duration"] is long ? (long)config["duration"] : config["duration"] as double?;
        if (duration.HasValue)
        {
            Duration = (int)duration.Value;
        }

        // A "scope" key holding a non-string leaves Scope unchanged; only a missing key falls back
        // to "all".
        if(config.ContainsKey("scope"))
        {
            string scope = config["scope"] as string;
            if(scope != null)
            {
                Scope = scope;
            }            
        }
        else
        {
            Scope = "all";
        }

        var effects = config["effects"] as List<object>; 
        if (effects != null)
        {
            foreach(var iter in effects)
            {
                Dictionary<string, object> dict = iter as Dictionary<string, object>;
                if(dict != null)
                {
                    string typeStr = dict["type"] as string;
                    // An integer amount such as 1 parses as long, not double.
                    double? amount = dict["amount"] is long ? (long)dict["amount"] : dict["amount"] as double?;
                    if (typeStr != null && amount.HasValue)
                    {
                        try
                        {
                            // Matching ignores case, so "chips_won" selects CHIPS_WON. An unknown
                            // name throws and is logged, and that effect keeps its prior amount.
                            EffectType type = (EffectType)Enum.Parse(typeof(EffectType), typeStr, true);
                            Effects[type] = (float)amount;
                        }
                        catch(Exception e)
                        {
                            Debug.LogErrorFormat("Error in BoostManager.ConfigBoost: {0}", e.Message);
                        }
                    }
                    else
                    {
                        Debug.LogErrorFormat("Error in BoostManager.ConfigBoost: Effecttype {0}, EffectAmount {1}", typeStr, amount);
                    }
                }
            }
        }
    }

    public enum EffectType
    {
        EXP,
        CHIPS_WON,
        DAILY_REWARD,
        FRIEND_BONUS,
        /// <summary>
        /// VIP has the same value as EXP, so both names address one Effects entry, and a "vip"
        /// config entry sets the EXP amount.
        /// </summary>
        VIP = EXP,
    };    

    public Dictionary<EffectType, float> Effects { get; private set; }

    public string ID { get; set; }
    public int Duration { get; set; } 
    public int ActivationTime { get; set; }
    public string Scope { get; set; }

    /// <summary>
    /// Example: Duration 20 activated at time 1000 gives 15 at time 1005 and -5 at 1025. A fresh
    /// Boost has ActivationTime 0, so it counts as expired once the current time reaches Duration.
    /// </summary>
    public int ActiveSecondsRemaining()
    {
        return Duration - (GameObjectExtensions.GetCurrentTime(null) - ActivationTime);
    }

    public bool IsExpired()
    {
        return ActiveSecondsRemaining() <= 0;
    }

    /// <summary>
    /// Restarts the timer only when the boost has expired, so activating a running boost keeps its
    /// original end time.
    /// </summary>
    public void Activate()
    {
        if (IsExpired())
        {
            ActivationTime = GameObjectExtensions.GetCurrentTime(null);
        }
    }

    public bool HasEffectType(EffectType type)
    {
        return Effects[type] != 0.0f;
    }

    public bool IsBoostInScope(string levelName) 
    {
        return IsBoostInScope(levelName, BundleDefinitionManager.getSlotDefinition(levelName));
    }
    
    /// <summary>
    /// A lobby level is outside every scope except "all". With no level definition, only SevensSlot
    /// and names starting with BlackJack are matched. Any other level or scope shape reaches the
    /// final return and counts as in scope.
    /// </summary>
    public bool IsBoostInScope(string levelName, LevelDefinition lvlDef) 
    {
        if(Scope == "all") 
        {
            return true;
        }
        
        if(levelName == Lobby.SCENE_NAME) 
        {
            return false;
        }

        if(Scope.StartsWith("category_")) 
        {
            if (lvlDef != null) 
            {
                return CheckBoostCategory(lvlDef.category);
            } 
            else
            {
                if (levelName == "SevensSlot") 
                {
                    return CheckBoostCategory("slot");
                } 
                else if(levelName.IndexOf("BlackJack", StringComparison.OrdinalIgnoreCase) == 0) 
                {
                    return CheckBoostCategory("table");
                }
            }
        } 
        else if (Scope.StartsWith("game_")) 
        {
            if (lvlDef != null)
            {
                return CheckBoostGame(levelName);
            } 
            else 
            {
                if (levelName == "SevensSlot" || levelName.IndexOf("BlackJack", StringComparison.OrdinalIgnoreCase) == 0) 
                {
                    return CheckBoostGame(levelName);
                }
            }
        }
        
        return true;
    }
    
    private bool CheckBoostGame(string targetGame) 
    {
        string declaredGame = Scope.Substring("game_".Length);
            
        // A case-insensitive prefix test plus an equal length amounts to case-insensitive
        // equality, e.g. "game_blackjack" matches "BlackJack" but not "BlackJack2".
        if (declaredGame.IndexOf(targetGame, StringComparison.OrdinalIgnoreCase) == 0 && targetGame.Length == declaredGame.Length) 
        {
            return true;
        }

        return false;
    }

    private bool CheckBoostCategory(string targetCategory) 
    {
        string declaredCategory = Scope.Substring("category_".Length);
            
        // Unlike game scopes, the category comparison is case-sensitive.
        if(targetCategory != declaredCategory) 
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Maps Scope to display text. An unknown scope shape is logged and rewritten to "all", so this
    /// getter can change the boost. Category names other than table or slot fall back to the
    /// all-games text.
    /// </summary>
    public string GetScopeString() 
    {
        if(Scope == "all") 
        {
            return "Usable in All Games";
        } 
        else if(Scope.StartsWith("category_")) 
        {
            string boostScope = Scope.Substring("category_".Length);
            if (boostScope == "table")
            {
                return "Table Games Only";
            }
            else if (boostScope == "slot")
            {
                return "Slot Machines Only";
            }
        } 
        else if(Scope.StartsWith("game_")) 
        {
            string boostScope = Scope.Substring("game_".Length);
            if (boostScope == "SevensSlot")
            {
                return "7s Slot Only";
            }
            else if (boostScope.IndexOf("BlackJack", StringComparison.OrdinalIgnoreCase) == 0) 
            {
                return "BlackJack Only";
            } 
            else 
            {
                return BundleDefinitionManager.getSlotDefinition(boostScope).displayName + " Only";
            }
        } 
        else 
        {
            Debug.LogErrorFormat("Boost has unknown scope '{0}'", Scope);
            Scope = "all";
        }
                
        return "Usable in All Games";
    }
}
