// Stand-in for 2D Toolkit's tk2dSpriteCollectionData and tk2dSpriteDefinition: the sprites of a
// collection by id (their index) and name. The host or CreateFromTexture fills the definitions.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	public int GetSpriteIdByName(string name, int defaultValue)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
		{
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
			{
				return i;
			}
		}
		return defaultValue;
	}

	internal tk2dSpriteDefinition GetDefinition(int id)
	{
		return id >= 0 && id < spriteDefinitions.Length ? spriteDefinitions[id] : null;
	}
}

[System.Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	/// <summary>Size in world units; blank art is one unit square.</summary>
	public Vector3 size = new Vector3(1f, 1f, 0f);
}
