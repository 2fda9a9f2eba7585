/*
 * Pairs one texture with the level numbers it applies to. IsLevel reports whether a level appears
 * there.
 */
using UnityEngine;

public class TextureLevel : MonoBehaviour 
{
	[SerializeField] Texture2D texture;
	[SerializeField] int[] levels;
	
	public Texture2D GetTexture()
	{
		return texture;
	}

	public bool IsLevel( int level )
	{
		for ( int i = 0; i < levels.Length; i++ )
		{
			if ( levels[i] == level )
			{
				return true;
			}
		}
		return false;
	}
}
