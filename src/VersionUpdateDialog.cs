using UnityEngine;

/// <summary>
/// Tells the player a new version is out. UpdateNow opens the store page; a forced update cannot
/// be closed.
/// </summary>
public class VersionUpdateDialog : DialogInterface
{
	public bool ForcedUpdate { get; set; }
	public string URL { get; set; }

	public void UpdateNow()
	{
		Application.OpenURL(URL);
		if (!ForcedUpdate)
		{
			Hide();
		}
	}

	public void Close()
	{
		if (!ForcedUpdate)
		{
			Hide();
		}
	}
}
