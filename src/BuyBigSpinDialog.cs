using UnityEngine;

public class BuyBigSpinDialog : MonoBehaviour
{
    private void Start ()
    {
	    
	}
	
	// Update is called once per frame
	private void Update ()
    {
	    
	}

    /// <summary>
    /// Destroys the whole dialog GameObject, not only this component, so the dialog leaves the
    /// scene.
    /// </summary>
    public void CloseBuyDialog()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Brings in the big spin's purchase offer (BuySpinMediator buys it), as the "dailyspin"
    /// deeplink does, and closes this dialog.
    /// </summary>
    public void PurchaseBigSpin()
    {
        BigSpinDataModel.PurchaseOptionConfig = BigSpinConfigIDs.CONFIG_BOUGHT_1;
        CloseBuyDialog();
    }
}
