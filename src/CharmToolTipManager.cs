/*
 * Shows one tooltip at a time under a charm button: an equip prompt when given no charm, a double-
 * or single-bonus tooltip depending on how many of the charm's effects are positive, or a how-to
 * tooltip. GetCollider exposes the collider of whichever tooltip is visible. OnChangeCharm opens
 * the collection dialog and, if SetCharmButton has linked a button, asks that button to remove the
 * tooltip.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharmToolTipManager : MonoBehaviour
{
    [SerializeField]
    private DoubleBonusToolTip defaultToolTip;
    [SerializeField]
    private SingleBonusToolTip singleBonusToolTip;
    [SerializeField]
    private GameObject howToToolTip;
    [SerializeField]
    private GameObject equipCharmToolTip;

    private LuckCharmButton parentButton;

    public void ShowToolTip(Charm charm)
    {
        if (charm == null)
        {
            // With no charm, the equip prompt is shown instead of a bonus tooltip.
            SetActiveToolTip(equipCharmToolTip);
        }
        else
        {
            if(CharmHasTwoBonusTypes(charm))
            {
                defaultToolTip.SetCharmBonusType(charm);
                SetActiveToolTip(defaultToolTip.gameObject);
            }
            else
            {
                singleBonusToolTip.SetCharmBonusType(charm);
                SetActiveToolTip(singleBonusToolTip.gameObject);
            }
        }        
    }

    public void ShowHowToToolTip()
    {
        SetActiveToolTip(howToToolTip);
    }

    public Collider2D GetCollider()
    {
        // Checks the tooltips in a fixed order and returns the collider of the first active one,
        // or null when none is shown.
        if(defaultToolTip.gameObject.activeInHierarchy)
        {
            return defaultToolTip.gameObject.GetComponent<Collider2D>();
        }
        else if(singleBonusToolTip.gameObject.activeInHierarchy)
        {
            return singleBonusToolTip.gameObject.GetComponent<Collider2D>();
        }
        else if (howToToolTip.activeInHierarchy)
        {
            return howToToolTip.GetComponent<Collider2D>();
        }
        else if (equipCharmToolTip.activeInHierarchy)
        {
            return equipCharmToolTip.GetComponent<Collider2D>();
        }

        return null;
    }

    public void SetCharmButton(LuckCharmButton btn)
    {
        parentButton = btn;
    }

    public void OnChangeCharm()
    {
        PersistentObjects.Instance.GetIAPDialog().OpenCollection();
        // Opens the collection first, then asks the owning button to remove this tooltip; if
        // SetCharmButton was never called, the tooltip stays up.
        if(parentButton != null)
        {
            parentButton.KillToolTip();
        }
    }

    /// <summary>
    /// Turns every tooltip off before enabling the target, so at most one is visible; unlike the
    /// four being hidden, the target must be non-null.
    /// </summary>
    private void SetActiveToolTip(GameObject tooltip)
    {
        SetObjectActiveIfItExists(defaultToolTip.gameObject, false);
        SetObjectActiveIfItExists(singleBonusToolTip.gameObject, false);
        SetObjectActiveIfItExists(howToToolTip, false);
        SetObjectActiveIfItExists(equipCharmToolTip, false);

        tooltip.SetActive(true);
    }

    private void SetObjectActiveIfItExists(GameObject obj, bool active)
    {
        if (obj != null)
        {
            obj.SetActive(active);
        }
    }

    /// <summary>
    /// Counts effects with a positive value and returns as soon as it reaches two. {CHIPS_WON 0.1,
    /// EXP 0} gives false, so the single-bonus tooltip is used; negative effects never count.
    /// </summary>
    private bool CharmHasTwoBonusTypes(Charm charm)
    {
        int bonusCount = 0;
        foreach (KeyValuePair<Boost.EffectType, float> pair in charm.CharmBonus.Effects)
        {
            if( pair.Value > 0.0f )
            {
                bonusCount++;
            }

            if( bonusCount > 1 )
            {
                return true;
            }
        }
        
        return false;
    }
}
