using UnityEngine;

/// <summary>
/// Buys SKUs through Billing, which it creates and initialises at start. When a purchase ends
/// unpaid (failed or cancelled) nothing is granted and the purchase-failed message says so.
/// </summary>
public class StoreDialog : GenericSingletonMonoBehaviour<StoreDialog>
{
	[SerializeField] private MessageDialog m_purchaseFailedDialog;

	private Billing m_billing;
	private Billing.OnPurchaseCompleteDelegate m_onComplete;
	private Billing.OnPurchaseFailedDelegate m_onFailed;

	public static new StoreDialog Instance
	{
		get { return GenericSingletonMonoBehaviour<StoreDialog>.Instance; }
	}

	private void Start()
	{
		// Initialised at start so that the store shows prices.
		InitBilling();
	}

	private void InitBilling()
	{
		if (m_billing == null)
		{
			m_billing = new Billing();
			m_billing.OnPurchaseComplete += OnPurchaseComplete;
			m_billing.OnPurchaseFailed += OnPurchaseFailed;
			m_billing.OnPurchaseCancelled += OnPurchaseFailed;
			m_billing.Initialize();
		}
	}

	/// <summary>
	/// The callbacks of the latest purchase are the ones told of its result.
	/// </summary>
	public void Purchase(string sku, Billing.OnPurchaseCompleteDelegate onComplete, Billing.OnPurchaseFailedDelegate onFailed = null)
	{
		InitBilling();
		m_onComplete = onComplete;
		m_onFailed = onFailed;
		m_billing.InitiatePurchase(sku);
	}

	private void OnPurchaseComplete(Billing.Item item)
	{
		Billing.OnPurchaseCompleteDelegate onComplete = m_onComplete;
		m_onComplete = null;
		m_onFailed = null;
		if (onComplete != null)
		{
			onComplete(item);
		}
	}

	private void OnPurchaseFailed(Billing.Item item)
	{
		Billing.OnPurchaseFailedDelegate onFailed = m_onFailed;
		m_onComplete = null;
		m_onFailed = null;
		Debug.LogFormat("StoreDialog: purchase of {0} not completed", item.id);
		if (m_purchaseFailedDialog != null)
		{
			m_purchaseFailedDialog.Show();
		}
		if (onFailed != null)
		{
			onFailed(item);
		}
	}
}
