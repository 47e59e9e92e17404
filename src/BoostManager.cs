/*
 * Keeps the active boosts in a static dictionary keyed by boost ID, shared by every instance, and
 * turns them into bonus amounts. GetBonusValue sums one effect over the boosts in scope for the
 * loaded level. Each frame, Update drops expired boosts after raising OnBoostExpire for each one.
 */
using System.Collections.Generic; 
using UnityEngine;

public class BoostManager : MonoBehaviour 
{
    public static event System.Action<Boost> OnBoostExpire;

    private static Dictionary<string, Boost> ActiveBoosts = new Dictionary<string, Boost>();

    private static float GetBoostForEffect(Boost.EffectType type)
    {
        float boostMod = 0.0f;
        LevelDefinition levelDef = BundleDefinitionManager.getSlotDefinition(Application.loadedLevelName);

        // Boosts that have expired still count here until Update removes them.
        foreach(var iter in ActiveBoosts)
        {
            if (iter.Value.IsBoostInScope(Application.loadedLevelName, levelDef))
            {
                boostMod += iter.Value.Effects[type];
            }
        }

        return boostMod;
    }

    public static bool IsBoostActive(string ID)
    {
        return ActiveBoosts.ContainsKey(ID);
    }

    /// <summary>
    /// Adding an ID that is already present replaces the stored object, so there is at most one
    /// boost per ID.
    /// </summary>
    public static void AddBoost(Boost boost)
    {
        boost.Activate();
        Debug.LogFormat("boost time remaining is {0}",boost.ActiveSecondsRemaining());

        if (IsBoostActive(boost.ID))
        {
            Debug.LogFormat("Updating boost with id {0}", boost.ID); 
            ActiveBoosts[boost.ID] = boost;
        }
        else
        {
            Debug.LogFormat("adding boost with id {0}", boost.ID);
            ActiveBoosts.Add(boost.ID, boost);
        }        
    }

    public static void RemoveBoost(Boost boost)
    {
        if (IsBoostActive(boost.ID))
        {
            ActiveBoosts.Remove(boost.ID);
        }
        else
        {
            Debug.LogErrorFormat("Attempting to remove inactive boost {0}", boost.ID);
        }
    }

    /// <summary>
    /// Rounds up, e.g. a value of 15 with boosts summing to 0.1 gives 1.5, returned as 2.
    /// </summary>
    public static int GetBonusValue(int value, Boost.EffectType type)
    {
        return Mathf.CeilToInt(value * GetBoostForEffect(type));
    }

	void Start () 
    {
	
	}

    void Update()
    {
        // Keys are gathered first because removing from a dictionary while enumerating it throws.
        List<string> boostsToRemove = new List<string>();
        foreach (var iter in BoostManager.ActiveBoosts)
        {
            if (iter.Value.IsExpired())
            {
                Debug.LogFormat("Boost with ID {0} expired", iter.Key);
                boostsToRemove.Add(iter.Key);
            }
        }

        foreach(var str in boostsToRemove)
        {
            Debug.LogFormat("removing boost {0}", str);
            if(OnBoostExpire != null)
            {
                // Raised before removal, so handlers still find the boost through IsBoostActive.
                OnBoostExpire(ActiveBoosts[str]); 
            }
            
            ActiveBoosts.Remove(str);
        }
    }
}
