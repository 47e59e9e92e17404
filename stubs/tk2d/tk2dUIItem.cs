// Stand-in for 2D Toolkit's tk2dUIItem: a touchable item. Its messages go to sendMessageTarget by
// method name when the host simulates a tap with SimulateClick().
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "";
	public string SendMessageOnUpMethodName = "";
	public string SendMessageOnClickMethodName = "";

	/// <summary>
	/// What a tap does: down, up, then click; for each the message (with this item as its
	/// argument) sent to sendMessageTarget. A disabled or inactive item does nothing.
	/// </summary>
	public void SimulateClick()
	{
		if (!isActiveAndEnabled)
		{
			return;
		}
		Fire(SendMessageOnDownMethodName);
		Fire(SendMessageOnUpMethodName);
		Fire(SendMessageOnClickMethodName);
	}

	private void Fire(string methodName)
	{
		if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
		{
			sendMessageTarget.SendMessage(methodName, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
