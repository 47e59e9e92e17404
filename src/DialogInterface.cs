using System;
using UnityEngine;

/// <summary>
/// Base of the dialogs: Show presents the dialog (its object becomes active, the shade behind it
/// fades in) and Hide dismisses it. showAction and hideAction are told after each.
/// </summary>
public class DialogInterface : MonoBehaviour
{
	[SerializeField] protected DialogShade shade;

	public Action showAction;
	public Action hideAction;

	public virtual void Show()
	{
		Present(null);
	}

	public virtual void Hide()
	{
		Dismiss(null);
	}

	protected void Present(Action onPresented)
	{
		gameObject.SetActive(true);
		if (shade != null)
		{
			shade.FadeIn();
		}
		if (onPresented != null)
		{
			onPresented();
		}
		if (showAction != null)
		{
			showAction();
		}
	}

	protected void Dismiss(Action onDismissed)
	{
		if (shade != null)
		{
			shade.FadeOut();
		}
		gameObject.SetActive(false);
		if (onDismissed != null)
		{
			onDismissed();
		}
		if (hideAction != null)
		{
			hideAction();
		}
	}
}
