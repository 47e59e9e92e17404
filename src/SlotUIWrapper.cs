using UnityEngine;

/// <summary>
/// The slot scene's UI: the one scene instance hands out its dialogs, here the pays dialog.
/// </summary>
public class SlotUIWrapper : MonoBehaviour
{
	[SerializeField] private DialogInterface m_PaysDialog;

	public static SlotUIWrapper Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public DialogInterface GetPaysDialog()
	{
		return m_PaysDialog;
	}
}
