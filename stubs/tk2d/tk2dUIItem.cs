// Stand-in for 2D Toolkit's tk2dUIItem: a touchable item. Its events fire and its messages go to
// sendMessageTarget by method name when the host simulates a tap with SimulateClick().
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "";
	public string SendMessageOnUpMethodName = "";
	public string SendMessageOnClickMethodName = "";

	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;

	/// <summary>
	/// What a tap does: down, up, then click; for each the event, then the message (with this
	/// item as its argument) sent to sendMessageTarget. A disabled or inactive item does nothing.
	/// </summary>
	public void SimulateClick()
	{
		if (!isActiveAndEnabled)
		{
			return;
		}
		Fire(OnDown, SendMessageOnDownMethodName);
		Fire(OnUp, SendMessageOnUpMethodName);
		Fire(OnClick, SendMessageOnClickMethodName);
	}

	private void Fire(Action handler, string methodName)
	{
		if (handler != null)
		{
			handler();
		}
		if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
		{
			sendMessageTarget.SendMessage(methodName, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
