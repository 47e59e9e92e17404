/*
 * Holds the object at its starting local position plus an adjustable offset, reapplied every frame
 * and also in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PositionOffset : MonoBehaviour
{
	[SerializeField]
	private Vector3 _offset = default(Vector3);

	private Vector3 StartPosition;

	private void Awake()
	{
		// The base is captured once, so later changes to localPosition by other code are
		// overwritten on the next Update.
		StartPosition = base.transform.localPosition;
	}

	private void Update()
	{
		base.transform.localPosition = StartPosition + _offset;
	}
}
