// Stand-ins for UnityEngine.UI's ScrollRect and layout groups: they hold their settings (padding,
// alignment, cell size); no layout is computed.
namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour
	{
	}

	public abstract class LayoutGroup : MonoBehaviour
	{
		[SerializeField] RectOffset m_Padding = new RectOffset(0, 0, 0, 0);
		[SerializeField] TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

		public RectOffset padding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}

		public TextAnchor childAlignment
		{
			get { return m_ChildAlignment; }
			set { m_ChildAlignment = value; }
		}
	}

	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);

		public Vector2 cellSize
		{
			get { return m_CellSize; }
			set { m_CellSize = value; }
		}
	}

	public class HorizontalLayoutGroup : LayoutGroup
	{
	}
}
