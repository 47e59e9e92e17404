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

    public void CloseBuyDialog()
    {
        Destroy(this.gameObject);
    }

    public void PurchaseBigSpin()
    {

    }
}
