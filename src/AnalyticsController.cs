/*
 * Exposes the most recently awakened instance through a static field.
 */
using UnityEngine;

public class AnalyticsController : MonoBehaviour
{
	public static AnalyticsController instance;

	private void Awake ()
	{
		instance = this;
	}
}
