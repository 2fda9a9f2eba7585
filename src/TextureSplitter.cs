/*
 * Looks up the sprite named "sagittarius" in a tk2d sprite collection and logs each UV's x and y.
 * It then gives the material's main texture an offset at the first UV and a scale of 0.5 on both
 * axes.
 */
using UnityEngine;

public class TextureSplitter : MonoBehaviour {
	
	[SerializeField] Texture2D texture;
	[SerializeField] tk2dSpriteCollectionData data;
	[SerializeField] Material material;
    
	// Use this for initialization
	void Start () {
		tk2dSpriteDefinition def = data.GetSpriteDefinition("sagittarius");
		Vector2[] uvs = def.uvs;
		
		for(int i = 0; i < uvs.Length; i++){
			Debug.Log(uvs[i].x);
			Debug.Log(uvs[i].y);
			Debug.Log(" ");
		}
		
		material.SetTexture("_MainTex", texture);
        material.SetTextureOffset("_MainTex", uvs[0]);
        material.SetTextureScale("_MainTex", new Vector2(0.5f, 0.5f));
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
