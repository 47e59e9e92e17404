using UnityEngine;

/// <summary>
/// Chips flying from a win to the balance: Play starts them at one of the start points and moves
/// them to one of the end points over flyTime; Stop hides them.
/// </summary>
public class ChipAnimationView : MonoBehaviour
{
	[SerializeField] protected Transform[] startPoints;
	[SerializeField] protected Transform[] endPoints;
	[SerializeField] protected float flyTime = 1f;

	private Vector3 from;
	private Vector3 to;
	private float elapsed;

	public void Play(int startIndex, int endIndex)
	{
		from = startPoints[startIndex].position;
		to = endPoints[endIndex].position;
		elapsed = 0f;
		transform.position = from;
		gameObject.SetActive(true);
	}

	public void Stop()
	{
		gameObject.SetActive(false);
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		transform.position = Vector3.Lerp(from, to, Mathf.Clamp01(elapsed / flyTime));
	}
}
