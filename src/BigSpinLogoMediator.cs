/*
 * Each frame, reads the spin type from BigSpinDataModel and shows the daily logo for daily and
 * FTUE spins, or the big spin logo for any other type, hiding the other.
 */
using UnityEngine;

public class BigSpinLogoMediator : MonoBehaviour {

    [SerializeField]
    private GameObject DailySpinLogo;

    [SerializeField]
    private GameObject BigSpinLogo;

    public BigSpinLogoMediator()
    {

    }

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	    switch (BigSpinDataModel.BigSpinType) {
        case BigSpinTypes.DAILY_SPIN:
        case BigSpinTypes.FTUE_SPIN:
                SetDailySpinActive(true);
                SetBigSpinActive(false);
                break;
        // Bought spins and INVALID_TYPE land here, so the big spin logo also shows before any
        // wheel config sets a type.
        default:
                SetDailySpinActive(false);
                SetBigSpinActive(true);
                break;
        }
	}

    private void SetDailySpinActive(bool active)
    {
        // An unassigned inspector field is skipped rather than throwing every frame.
        if (DailySpinLogo != null) {
            DailySpinLogo.SetActive(active);
        }
    }

    private void SetBigSpinActive(bool active)
    {
        if (BigSpinLogo != null) {
            BigSpinLogo.SetActive(active);
        }
    }
}
