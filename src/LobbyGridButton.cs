/*
 * Base lobby tile that tells a tap from a drag. OnDown subscribes to the parent page's drag events
 * and resets the distance. Drag movement past a threshold scaled by DPI cancels the press. OnUp
 * unsubscribes and tells subclasses whether to act.
 */
using UnityEngine;

public class LobbyGridButton : MonoBehaviour {
	public Lobby lobby { get; set; }
	public DragPage parentPage { private get; set; }

	protected virtual void Start () {
	}

	private float distMoved = 0.0f;
	private const float maxDistMoved = 10.0f;
	private bool shouldPress = true;
	protected virtual void OnDisable()
	{
		if ( parentPage != null ) {
			parentPage.OnDrag -= HandleOnDrag;
		}
	}
	
	protected virtual void OnDown()
	{
		shouldPress = true;
		distMoved = 0.0f;
		if ( parentPage != null ) {
			parentPage.OnDrag += HandleOnDrag;
		} else {
			Debug.LogError( "Button has no parent page" );
		}
	}
	
	protected virtual bool OnUp()
	{
		if( parentPage != null ) {
			parentPage.OnDrag -= HandleOnDrag;
		}

		if( !shouldPress )
		{
			return false;
		}
		
		if(GetType() == typeof(LobbyGridButton)) {
			AnalyticsHelper.LobbyButtonClicked(GetType().ToString(), null);
		}
		return true;
	}
	
	/// <summary>
	/// The threshold is 10 at 120 dpi and scales with density, so 240 dpi gives 20; an unknown DPI
	/// of zero or less falls back to 120.
	/// </summary>
	void HandleOnDrag (Vector3 obj)
	{
		float distMov = maxDistMoved;
		
		float baseScreenDensity = 120.0f;
		float screenDensity = Screen.dpi;
		if(screenDensity <= 0) screenDensity = baseScreenDensity;
		
		float densityRatio = screenDensity / baseScreenDensity;
		distMov *= densityRatio;
		
		distMoved += obj.magnitude;
		if(Mathf.Abs(distMoved) >= distMov )
		{
			shouldPress = false;
		}
	}
}
