// Stand-in for 2D Toolkit's tk2dStaticSpriteBatcher and tk2dBatchedSprite: a static batch of sprites placed by
// their matrices under one renderer. Nothing is drawn, so Build keeps the batch as it was set.
using UnityEngine;

public class tk2dBatchedSprite
{
	public string name = "";
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	public Vector3 position;
	public Matrix4x4 relativeMatrix = Matrix4x4.identity;
	public Color color = Color.white;
	public int renderLayer;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dStaticSpriteBatcher : MonoBehaviour
{
	[System.Flags]
	public enum Flags
	{
		None = 0,
		GenerateCollider = 1
	}

	public tk2dBatchedSprite[] batchedSprites;

	[SerializeField]
	Flags flags = Flags.GenerateCollider;

	public void SetFlag(Flags mask, bool value)
	{
		flags = value ? flags | mask : flags & ~mask;
	}

	// Would build the batch mesh (and a collider with GenerateCollider); with nothing drawn the batch is kept as set.
	public void Build()
	{
	}
}
