using UnityEngine;

/// <summary>
/// Marks a helper object that is meant to outlive its scene.
/// </summary>
public class DontDestroy : MonoBehaviour
{
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
