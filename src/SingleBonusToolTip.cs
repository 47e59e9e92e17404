/*
 * Fills a charm tooltip with the charm's name and one bonus. It shows the chips-won bonus when
 * that is positive, and otherwise the experience bonus, both as whole percentages.
 */
using UnityEngine;
using TMPro;

public class SingleBonusToolTip : MonoBehaviour 
{
	[SerializeField] private TextMeshPro CharmNameText;
	[SerializeField] private GameObject Chip;
	[SerializeField] private TextMeshPro ChipBonusText;
	[SerializeField] private GameObject VIP;
	[SerializeField] private TextMeshPro VIPBonusText;
	
	public void SetCharmBonusType(Charm charm)
	{
		if(CharmNameText != null)
		{
			CharmNameText.text = charm.DisplayName;
		}
		
		if(charm.CharmBonus.Effects[Boost.EffectType.CHIPS_WON] > 0)
		{
			Chip.SetActive(true);
			VIP.SetActive(false);
			// P0 turns a fraction into a percentage in the current culture, so 0.25 shows as
			// roughly "+25%".
			ChipBonusText.text = string.Format("+{0:P0}", charm.CharmBonus.Effects[Boost.EffectType.CHIPS_WON]);
		}
		else
		{
			Chip.SetActive(false);
			VIP.SetActive(true);
			
			VIPBonusText.text = string.Format("+{0:P0}", charm.CharmBonus.Effects[Boost.EffectType.EXP]);
		}
	}
}
