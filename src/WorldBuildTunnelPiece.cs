using UnityEngine;

/// <summary>
/// One pooled tunnel piece (floor, wall or path marker). It wears the shared foreground material,
/// so level colour changes reach it, and is placed and moved by TunnelSegments.
/// </summary>
public class WorldBuildTunnelPiece : MonoBehaviour
{
	private Transform m_MyTransform;
	private Renderer[] m_Renderers;
	private ETunnelPieceType m_PieceType;

	public Transform MyTransform
	{
		get { return m_MyTransform; }
	}

	public ETunnelPieceType PieceType
	{
		get { return m_PieceType; }
	}

	public void Init()
	{
		m_MyTransform = gameObject.transform;
		m_Renderers = gameObject.GetComponentsInChildren<Renderer>(true);
	}

	/// <summary>
	/// The material is shared, not copied: MaterialScript recolours that one instance.
	/// </summary>
	public void SetMaterial(Material material)
	{
		for (int i = 0; i < m_Renderers.Length; i++)
		{
			m_Renderers[i].sharedMaterial = material;
		}
	}

	public void Place(ETunnelPieceType type, Vector3 position)
	{
		m_PieceType = type;
		m_MyTransform.position = position;
		m_MyTransform.rotation = Quaternion.identity;
	}
}
