using UnityEngine;

/// <summary>
/// The store dialog's tabs, one store per index (coins, charms, collection, specials). Switch shows
/// one store and hides the rest; -1 hides them all.
/// </summary>
public class StoreSwitcher : MonoBehaviour
{
	[SerializeField] private IAPStore[] m_stores;

	public void Switch(int index)
	{
		for (int i = 0; i < m_stores.Length; i++)
		{
			m_stores[i].gameObject.SetActive(i == index);
		}
	}

	/// <summary>
	/// An unknown name gives the first store.
	/// </summary>
	public int GetIndexForStore(string storeName)
	{
		for (int i = 0; i < m_stores.Length; i++)
		{
			if (m_stores[i].GetStoreName() == storeName)
			{
				return i;
			}
		}
		return 0;
	}

	public string GetNameForStoreIndex(int index)
	{
		return m_stores[index].GetStoreName();
	}
}
