using System;
using UnityEngine;

/// <summary>
/// Opens the shared dialogs by type from its list of dialog prefabs (one per DialogType, in the
/// enum's order). A dialog lives under the factory until it is hidden, and is then destroyed; the
/// close callback runs when it goes.
/// </summary>
public class DialogFactory : MonoBehaviour
{
	public enum DialogType
	{
		DLG_NETWORK_ERROR,
		DLG_NEW_VERSION,
	}

	[SerializeField] private GameObject[] m_dialogPrefabs;

	public static DialogFactory Instance { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// A message, when given, replaces the text of a message dialog.
	/// </summary>
	public GameObject ShowDialog(DialogType type, string message, Action onClose)
	{
		GameObject dlg = Instantiate(m_dialogPrefabs[(int)type]);
		dlg.transform.SetParent(transform, false);
		if (onClose != null)
		{
			dlg.AddComponent<DestroyCB>().Callback += onClose;
		}

		MessageDialog messageDialog = dlg.GetComponent<MessageDialog>();
		if (message != null && messageDialog != null)
		{
			messageDialog.Message = message;
		}

		DialogInterface dialog = dlg.GetComponent<DialogInterface>();
		dialog.hideAction = () => Destroy(dlg);
		dialog.Show();
		return dlg;
	}
}
