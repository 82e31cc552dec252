// Stand-in for 2D Toolkit's tk2dBaseSprite, tk2dSprite and tk2dSlicedSprite: a sprite's state (sprite of its
// collection, color, scale, sorting order, sliced dimensions). Nothing is drawn.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;

	[SerializeField]
	int _spriteId;
	[SerializeField]
	Color _color = Color.white;
	[SerializeField]
	Vector3 _scale = Vector3.one;

	public int spriteId
	{
		get { return _spriteId; }
		set { _spriteId = value; }
	}

	public void SetSprite(int newSpriteId)
	{
		_spriteId = newSpriteId;
	}

	public void SetSprite(string spriteName)
	{
		if (Collection == null)
			Collection = tk2dSpriteCollectionData.Shared;
		_spriteId = Collection.GetSpriteIdByName(spriteName);
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		Collection = newCollection;
		SetSprite(spriteName);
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

	public int SortingOrder
	{
		get { return renderer.sortingOrder; }
		set { renderer.sortingOrder = value; }
	}

	// One texel to one pixel of the tk2dCamera (1 world unit per pixel): scale one, keeping any flip.
	public void MakePixelPerfect()
	{
		_scale = new Vector3(_scale.x < 0f ? -1f : 1f, _scale.y < 0f ? -1f : 1f, _scale.z < 0f ? -1f : 1f);
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField]
	Vector2 _dimensions = new Vector2(50f, 50f);

	// Size of the sliced sprite in pixels.
	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}
}
