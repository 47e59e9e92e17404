// Stand-in for TextMesh Pro's TextContainer: the box a TextMeshPro lays its text in (TMP's
// default 20 x 5 units). Not the game's own global TextContainer.
using UnityEngine;

namespace TMPro
{
	public class TextContainer : MonoBehaviour
	{
		public float height = 5f;
	}
}
