// Stand-in for UnityEngine.Camera: an orthographic camera looking down +z; points are mapped with
// plain math from its position, orthographicSize and the screen's aspect. Nothing is drawn.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] float m_OrthographicSize = 5f;

		public float orthographicSize
		{
			get { return m_OrthographicSize; }
			set { m_OrthographicSize = value; }
		}

		/// <summary>The first enabled camera whose object is tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera"))
						return c;
				return null;
			}
		}

		float Aspect
		{
			get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(
				p.x + (position.x - 0.5f) * 2f * orthographicSize * Aspect,
				p.y + (position.y - 0.5f) * 2f * orthographicSize,
				p.z + position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float w = Screen.width > 0 ? Screen.width : 1f, h = Screen.height > 0 ? Screen.height : 1f;
			return ViewportToWorldPoint(new Vector3(position.x / w, position.y / h, position.z));
		}
	}
}
