// Stand-in for Unity's immediate-mode GUILayout and RectOffset: nothing is drawn, so no GUILayout
// button is ever pressed.
using System;

namespace UnityEngine
{
	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return false;
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		/// <summary>
		/// The argument is dropped and an empty option comes back, unlike Unity, whose option
		/// carries the value.
		/// </summary>
		public static GUILayoutOption ExpandHeight(bool expand)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption MinHeight(float minHeight)
		{
			return new GUILayoutOption();
		}
	}

	public sealed class GUILayoutOption
	{
	}

	[Serializable]
	public class RectOffset
	{
		[SerializeField] int m_Left, m_Right, m_Top, m_Bottom;

		public RectOffset(int left, int right, int top, int bottom)
		{
			m_Left = left;
			m_Right = right;
			m_Top = top;
			m_Bottom = bottom;
		}
	}
}
