/*
 * Holds textures chosen by index and the level numbers this set belongs to. IsLevel searches that
 * list linearly.
 */
using UnityEngine;

public class TextureBeatLine : MonoBehaviour 
{
	[SerializeField] Texture2D[] textures;
	[SerializeField] int[] levels;
	
	public int MaxTextures { get { return textures.Length; } }

	public Texture2D GetTexture( int index )
	{
		return textures[index];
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
