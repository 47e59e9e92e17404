// Stand-in for 2D Toolkit's tk2dSprite, with CreateFromTexture building a one-sprite collection
// for a texture; nothing is drawn.
using UnityEngine;

public class tk2dSprite : tk2dBaseSprite
{
	/// <summary>
	/// A new object with a tk2dSprite showing the region of the texture, from a new collection
	/// (on its own object) that holds just that sprite, one unit a pixel (the tk2dCamera size).
	/// </summary>
	public static GameObject CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
	{
		string name = texture != null ? texture.name : "";
		GameObject collectionObject = new GameObject("SpriteCollection " + name);
		tk2dSpriteCollectionData data = collectionObject.AddComponent<tk2dSpriteCollectionData>();
		tk2dSpriteDefinition def = new tk2dSpriteDefinition();
		def.name = name;
		def.size = new Vector3(region.width, region.height, 0f);
		data.spriteDefinitions = new tk2dSpriteDefinition[] { def };

		GameObject spriteObject = new GameObject(name);
		tk2dSprite sprite = spriteObject.AddComponent<tk2dSprite>();
		sprite.SetSprite(data, 0);
		return spriteObject;
	}
}
