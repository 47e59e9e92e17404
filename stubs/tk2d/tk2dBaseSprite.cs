// Stand-in for 2D Toolkit's tk2dBaseSprite: keeps the sprite (collection, id and name), colour and
// scale; nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor
	{
		LowerRight
	}

	[SerializeField] private tk2dSpriteCollectionData collection;
	[SerializeField] private int _spriteId;
	[SerializeField] private string _spriteName;
	[SerializeField] private Color _color = Color.white;
	[SerializeField] private Vector3 _scale = Vector3.one;

	public tk2dSpriteCollectionData Collection
	{
		get { return collection; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	/// <summary>
	/// The shown sprite: the collection's definition when it has one for the id, otherwise one
	/// that only carries the name that was set (blank art has no collection).
	/// </summary>
	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			tk2dSpriteDefinition def = collection != null ? collection.GetDefinition(_spriteId) : null;
			return def ?? new tk2dSpriteDefinition { name = _spriteName };
		}
	}

	public void SetSprite(int newSpriteId)
	{
		SetSprite(collection, newSpriteId);
	}

	public void SetSprite(string spriteName)
	{
		SetSprite(collection, spriteName);
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		_spriteId = newSpriteId;
		tk2dSpriteDefinition def = collection != null ? collection.GetDefinition(newSpriteId) : null;
		_spriteName = def != null ? def.name : null;
	}

	/// <summary>A name the collection lacks is still kept, so blank art shows what was asked for.</summary>
	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		collection = newCollection;
		_spriteId = collection != null ? collection.GetSpriteIdByName(spriteName, -1) : -1;
		_spriteName = spriteName;
	}

	/// <summary>The id of the name in this sprite's collection, 0 when it is not there.</summary>
	public int GetSpriteIdByName(string name)
	{
		return collection != null ? collection.GetSpriteIdByName(name, 0) : 0;
	}

	/// <summary>The local box of the sprite: its definition's size times the sprite scale.</summary>
	public Bounds GetBounds()
	{
		Vector3 size = CurrentSprite.size;
		Bounds b = new Bounds();
		b.center = Vector3.zero;
		b.size = new Vector3(Mathf.Abs(size.x * _scale.x), Mathf.Abs(size.y * _scale.y), Mathf.Abs(size.z * _scale.z));
		return b;
	}
}
