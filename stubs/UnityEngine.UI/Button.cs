// Stand-ins for UnityEngine.UI's Selectable and Button: onClick holds the listeners that a click runs;
// IsInteractable tells the host whether the button and every CanvasGroup above it take clicks.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		[SerializeField] bool m_Interactable = true;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		/// <summary>Host-facing: interactable, and no CanvasGroup above it turns interaction off.</summary>
		public bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			foreach (CanvasGroup group in GetComponentsInParent<CanvasGroup>())
				if (group.enabled && !group.interactable)
					return false;
			return true;
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}
	}
}
