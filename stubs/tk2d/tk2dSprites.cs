// Stands in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dClippedSprite): they keep colour, scale, sprite and rects; nothing is drawn.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public void SetSprite(tk2dSpriteCollectionData collection, int id)
	{
		Collection = collection;
		spriteId = id;
		Build();
	}

	public tk2dSpriteDefinition GetCurrentSpriteDef()
	{
		return Collection == null ? new tk2dSpriteDefinition() : Collection.GetDefinition(spriteId);
	}

	// Builds the mesh in the library; here it only makes sure a renderer with a texture is there to read.
	public void Build()
	{
		Renderer r = GetComponent<Renderer>();
		if (r == null)
		{
			r = gameObject.AddComponent<Renderer>();
		}
		if (r.material.mainTexture == null)
		{
			r.material.mainTexture = new Texture2D(256, 256);
		}
	}
}

public class tk2dSprite : tk2dBaseSprite
{
	// A new object carrying a sprite cut from the texture, in a one-sprite collection of its own.
	public static GameObject CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
	{
		GameObject go = new GameObject("SpriteFromTexture");
		tk2dSpriteCollectionData collection = go.AddComponent<tk2dSpriteCollectionData>();
		collection.halfTargetHeight = size.orthoSize;
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		go.AddComponent<Renderer>().material.mainTexture = texture;
		sprite.SetSprite(collection, collection.GetSpriteIdByName(texture == null ? string.Empty : texture.name));
		return go;
	}
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50f, 50f);
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect = new Rect(0f, 0f, 1f, 1f);
}
