// Stands in for 2D Toolkit's tk2dTextMesh: keeps text, colour and scale; nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	// Rebuilds the mesh in the library; the values above are already current here.
	public void Commit()
	{
	}
}
