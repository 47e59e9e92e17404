using UnityEngine;

/// <summary>
/// The dark shade behind an open dialog.
/// </summary>
public class DialogShade : MonoBehaviour
{
	public void FadeIn()
	{
		gameObject.SetActive(true);
	}

	public void FadeOut()
	{
		gameObject.SetActive(false);
	}
}
