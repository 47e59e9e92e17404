/*
 * Starts the pick bonus when a slot spin reports a large enough bonus. On a qualifying
 * Slot.OnBonusWon it shows the celebration, plays the start sound, stops autospin, pauses free
 * spins and hides the jackpot. After celebrationTime seconds it swaps the celebration for a new
 * bonus dialog parented under this object.
 */
using UnityEngine;

public class BonusListener : MonoBehaviour 
{
    [SerializeField] int bonusThreshold;
    [SerializeField] GameObject BonusCelebrationObject;
    [SerializeField] GameObject BonusDialogPrefab;
    SlotFreeSpinner FreeSpinner;
	JackpotListener jackpots;

    [SerializeField]
    float celebrationTime = 1.0f;

    void OnEnable() 
    {
        FreeSpinner = FindObjectOfType<SlotFreeSpinner>();
		jackpots = FindObjectOfType<JackpotListener>();
        Slot.OnBonusWon += BonusWon;
    }

    void OnDisable() 
    {
        Slot.OnBonusWon -= BonusWon;
        FreeSpinner = null;
		jackpots = null;
    }

    /// <summary>
    /// A bonus equal to the threshold qualifies, e.g. a threshold of 3 starts the bonus on 3 or
    /// more.
    /// </summary>
    void BonusWon(int bonus)
    {
        Debug.Log("bonus threshold: " + bonusThreshold);
        if (bonus >= bonusThreshold)
        {
            ExpManager.AddExp (ExpManager.EXP_AMOUNT.SL_BONUS_START, BonusCelebrationObject.transform.position);
            BonusCelebrationObject.SetActive(true);
            SFXPlayer.Instance.PlayClip(BonusGameSounds.Instance.GetBonusStartSound());
            Invoke("ShowBonus", celebrationTime);
            AutospinMenu.AutoSpinning = false;

            if(FreeSpinner != null)
            {
                FreeSpinner.PauseFreespins(true);
            }

            if(jackpots != null)
			{
				jackpots.HideJackpot();
			}
        }        
    }

    void ShowBonus()
    {
        // Clears any other pending ShowBonus, so two quick wins create only one dialog.
        CancelInvoke("ShowBonus");
        BonusCelebrationObject.SetActive(false);
        GameObject bonusDialog = Instantiate(BonusDialogPrefab) as GameObject;
        bonusDialog.SetParent(transform);     
    }
}
