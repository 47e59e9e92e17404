// Stand-in for UnityEngine.TextMesh and the TextAnchor enum: the text is kept so the host can show it.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		[SerializeField] string m_Text = "";

		public string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}
	}

	public enum TextAnchor
	{
		UpperLeft,
		MiddleLeft,
		MiddleCenter
	}
}
