/*
 * At Start, scales the sprite uniformly so it covers the main camera's whole view. It takes the
 * larger of the width and height factors, so one axis may overflow the screen.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(tk2dSprite))]
public class ScaleAnchor : MonoBehaviour 
{
	float width;
	float height;
	
	// Use this for initialization
	void Start () 
	{
		UpdateTransform();
	}

	void Update () 
	{
	}

	void UpdateTransform()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		Bounds bounds = sprite.GetBounds();
		height = Mathf.Abs((Camera.main.ViewportToWorldPoint(new Vector3(0, 0)) - Camera.main.ViewportToWorldPoint(new Vector3(1, 1))).y);
		// Dividing by the current scale gives the unscaled size. For example, a view 10 units high
		// and a sprite 5 units high unscaled gives a factor of 2.
		float heightScale = Mathf.Abs(height / (bounds.size.y / sprite.scale.y));
		width = Mathf.Abs((Camera.main.ViewportToWorldPoint(new Vector3(0, 0)) - Camera.main.ViewportToWorldPoint(new Vector3(1, 1))).x);
		float widthScale = Mathf.Abs(width / (bounds.size.x / sprite.scale.x));

		float newScale;
		if(widthScale > heightScale)
		{
			newScale = widthScale;
		}else
		{
			newScale = heightScale;
		}
		sprite.scale = new Vector3(newScale, newScale, 1);
	}
}
