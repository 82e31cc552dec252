// Stand-in for 2D Toolkit's tk2dSpriteCollectionData and tk2dSpriteDefinition: a sprite collection, i.e. the
// sprites by id and name. No atlas is shipped, so a name asked for is added to the collection when it is new.
using System;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	static tk2dSpriteCollectionData shared;

	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
		{
			if (spriteDefinitions[i].name == name)
				return i;
		}
		Array.Resize(ref spriteDefinitions, spriteDefinitions.Length + 1);
		spriteDefinitions[spriteDefinitions.Length - 1] = new tk2dSpriteDefinition { name = name };
		return spriteDefinitions.Length - 1;
	}

	// The collection of a sprite that was given none.
	internal static tk2dSpriteCollectionData Shared
	{
		get
		{
			if (shared == null)
			{
				GameObject go = new GameObject("tk2dSpriteCollection");
				DontDestroyOnLoad(go);
				shared = go.AddComponent<tk2dSpriteCollectionData>();
			}
			return shared;
		}
	}
}
