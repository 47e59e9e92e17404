/*
 * Loads the scene named in the serialized level field through PersistentObjects.LoadLevel, passing
 * true.
 */
using UnityEngine;

public class LoadLevelButton : MonoBehaviour
{
	[SerializeField]
	private string level;

	private void LoadLevel()
	{
		PersistentObjects.LoadLevel(level, true);
	}
}
