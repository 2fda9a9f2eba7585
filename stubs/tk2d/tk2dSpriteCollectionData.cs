// Stands in for 2D Toolkit's sprite collection (tk2dSpriteCollectionData, tk2dSpriteDefinition, tk2dSpriteCollectionSize): hands out sprite ids by name.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public float halfTargetHeight = 1f;

	private readonly List<tk2dSpriteDefinition> m_Definitions = new List<tk2dSpriteDefinition>();

	// A name not seen before gets the next free id, so the same name always answers the same id.
	public int GetSpriteIdByName(string name)
	{
		int id = m_Definitions.FindIndex(d => d.name == name);
		if (id >= 0)
		{
			return id;
		}
		m_Definitions.Add(new tk2dSpriteDefinition { name = name });
		return m_Definitions.Count - 1;
	}

	public tk2dSpriteDefinition GetSpriteDefinition(string name)
	{
		return m_Definitions[GetSpriteIdByName(name)];
	}

	internal tk2dSpriteDefinition GetDefinition(int id)
	{
		while (id >= m_Definitions.Count)
		{
			m_Definitions.Add(new tk2dSpriteDefinition { name = string.Empty });
		}
		return id < 0 ? null : m_Definitions[id];
	}
}

public class tk2dSpriteDefinition
{
	public string name;
	// Corners of the sprite in its atlas: 0 bottom-left, 3 top-right (the whole texture here).
	public Vector2[] uvs = { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
}

public class tk2dSpriteCollectionSize
{
	public float orthoSize;
	public float targetHeight;

	public static tk2dSpriteCollectionSize Explicit(float orthoSize, float targetHeight)
	{
		return new tk2dSpriteCollectionSize { orthoSize = orthoSize, targetHeight = targetHeight };
	}
}
