using UnityEngine;
using TMPro;

/// <summary>
/// Tooltip for a charm with both a chip bonus and a VIP (EXP) bonus; shows the two side by side.
/// </summary>
public class DoubleBonusToolTip : MonoBehaviour 
{
	[SerializeField] private TextMeshPro CharmNameText;
	[SerializeField] private TextMeshPro ChipBonusText;
	[SerializeField] private TextMeshPro VIPBonusText;
	
	public void SetCharmBonusType(Charm charm)
	{
		if(CharmNameText != null)
		{
			CharmNameText.text = charm.DisplayName;
		}
		
		ChipBonusText.text = string.Format("+{0:P0}", charm.CharmBonus.Effects[Boost.EffectType.CHIPS_WON]);
		VIPBonusText.text = string.Format("+{0:P0}", charm.CharmBonus.Effects[Boost.EffectType.VIP]);
	}
}
