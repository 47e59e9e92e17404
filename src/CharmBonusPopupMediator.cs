/*
 * Shows a bonus as "+N" with thousands separators on this object's TextMeshPro and moves an icon
 * sideways to sit after the text. The icon's local X comes from a table indexed by the amount's
 * digit count.
 */
using UnityEngine;
using TMPro;

public class CharmBonusPopupMediator : MonoBehaviour {

    [SerializeField]
    private Transform bonusIcon;
	TextMeshPro Text;
    private float[] iconPositions = new float[] { 15.0f, 35.0f, 55.0f, 85.0f, 105.0f, 125.0f, 155.0f };

	public void SetBonusAmount(int amount) {
        if (Text != null) {
            Text.text = string.Format("+{0:N0}", amount);
		    if (bonusIcon != null) {
                bonusIcon.SetLocalPosX(iconPositions[GetNumPlaces(amount)]);
		    }
        }
    }

    /// <summary>
    /// Returns the digit count minus one, capped at 5: 7 gives 0, 4500 gives 3 and 250000 gives 5.
    /// </summary>
    private int GetNumPlaces(int amt) {
        if (amt < 10) {
            return 0;
        }
        if (amt < 100) {
            return 1;
        }
        if (amt < 1000) {
            return 2;
        }
        if (amt < 10000) {
            return 3;
        }
        if (amt < 100000) {
            return 4;
        }
        return 5;
    }
    
    private void OnEnable() {
        Text = gameObject.GetComponent<TextMeshPro>();
    }

}
