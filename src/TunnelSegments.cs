using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the tunnel from PrefabTunnelPieces: while a tunnel section runs, a floor and a wall are
/// placed every pieceLength up to spawnDistance ahead; every piece moves towards the camera with
/// the game speed and goes back to its pool once behind it. In game, tunnel and open sections
/// alternate (a path marker stands at each entrance and exit); in the credits it is always tunnel.
/// The scene object must be named "TunnelSegments" (BackgroundObject finds it by name).
/// </summary>
public class TunnelSegments : MonoBehaviour
{
	#region Serialized
	[SerializeField]
	private PrefabTunnelPieces prefabTunnelPieces;

	[SerializeField]
	private float pieceLength = 100f;

	[SerializeField]
	private float spawnDistance = 1200f;

	/// <summary>
	/// Distance behind the camera at which a piece is returned.
	/// </summary>
	[SerializeField]
	private float returnDistance = 100f;

	/// <summary>
	/// World units per second at speed percentage 1 and tunnel speed multiplier 1.
	/// </summary>
	[SerializeField]
	private float pieceSpeed = 400f;

	/// <summary>
	/// Section lengths in seconds of travel at speed percentage 1.
	/// </summary>
	[SerializeField]
	private float tunnelTimeMin = 20f;
	[SerializeField]
	private float tunnelTimeMax = 40f;
	[SerializeField]
	private float openTimeMin = 20f;
	[SerializeField]
	private float openTimeMax = 40f;
	#endregion

	#region Member data
	private List<WorldBuildTunnelPiece> m_ActivePieces = new List<WorldBuildTunnelPiece>();
	private PrefabTunnelPieces m_Pool;
	private CreditsManager m_CreditsManager;
	private bool m_Credits;
	private bool m_Active;
	private bool m_Hidden;
	private float m_MainTimer;
	private float m_SectionTime;
	private float m_LastPieceZ;
	private int m_TunnelPieceCount;
	private int m_PathMarkerCount;
	#endregion

	#region Properties
	/// <summary>
	/// True while a tunnel section is being built (the player is in the tunnel).
	/// </summary>
	public bool Active
	{
		get { return m_Active; }
	}

	public int ActiveTunnelPieceCount
	{
		get { return m_TunnelPieceCount; }
	}

	public int ActivePathMarkerCount
	{
		get { return m_PathMarkerCount; }
	}

	/// <summary>
	/// Seconds (scaled by game speed) spent in the current section.
	/// </summary>
	public float MainTimer
	{
		get { return m_MainTimer; }
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Starts the run's tunnel, built at once so it never appears half-built. During the game
	/// intro it stays hidden, in open space, until ShowOrHide.
	/// </summary>
	public void Activate()
	{
		GameObject creditsManager = GameObject.Find("CreditsManager");
		m_Credits = creditsManager != null;
		m_CreditsManager = m_Credits ? creditsManager.GetComponent<CreditsManager>() : null;
		m_Pool = (!m_Credits && Game.PrefabTunnelPieces != null) ? Game.PrefabTunnelPieces : prefabTunnelPieces;

		ReturnAll();
		m_Hidden = !m_Credits && Game.Intro;
		if (m_Hidden)
		{
			StartOpen(false);
		}
		else
		{
			StartTunnel(true, false);
		}
	}

	/// <summary>
	/// Shows the tunnel held back during the intro, or hides a running one.
	/// </summary>
	public void ShowOrHide()
	{
		if (m_Hidden)
		{
			m_Hidden = false;
			StartTunnel(true, true);
		}
		else
		{
			m_Hidden = true;
			ReturnAll();
			StartOpen(false);
		}
	}

	public void ReturnAll()
	{
		for (int i = 0; i < m_ActivePieces.Count; i++)
		{
			ReturnPiece(m_ActivePieces[i]);
		}
		m_ActivePieces.Clear();
		m_TunnelPieceCount = 0;
		m_PathMarkerCount = 0;
	}
	#endregion

	#region Unity Methods
	private void Update()
	{
		if (m_Pool == null || !CanUpdate())
		{
			return;
		}

		float speedPercentage = m_Credits ? Tuner.CreditsTunnelSpeed : Game.SpeedManager.SpeedPercentage;
		float move = pieceSpeed * Tuner.TunnelSpeedMultiplier * speedPercentage * Time.deltaTime;
		float returnZ = GetCameraZ() - returnDistance;

		for (int i = m_ActivePieces.Count - 1; i >= 0; i--)
		{
			WorldBuildTunnelPiece piece = m_ActivePieces[i];
			// Pools destroyed on leaving the scene take their pieces with them.
			if (piece == null || !piece.gameObject.activeSelf)
			{
				RemoveAt(i);
				continue;
			}

			Vector3 position = piece.MyTransform.position;
			position.z -= move;
			piece.MyTransform.position = position;

			if (position.z < returnZ)
			{
				ReturnPiece(piece);
				RemoveAt(i);
			}
		}
		m_LastPieceZ -= move;

		if (!m_Credits && !m_Hidden)
		{
			m_MainTimer += Time.deltaTime * speedPercentage;
			if (m_MainTimer >= m_SectionTime)
			{
				if (m_Active)
				{
					StartOpen(true);
				}
				else
				{
					StartTunnel(false, true);
				}
			}
		}

		if (m_Active)
		{
			FillTunnel();
		}
	}
	#endregion

	#region Private Methods
	private bool CanUpdate()
	{
		if (m_Credits)
		{
			return true;
		}

		if (Game.Instance == null || Game.Level == null)
		{
			return false;
		}

		return !(Game.Entering || Game.Exiting || Game.Paused);
	}

	/// <summary>
	/// A new section starts at the far end; prefill builds the whole length at once.
	/// </summary>
	private void StartTunnel(bool prefill, bool marker)
	{
		m_Active = true;
		m_MainTimer = 0f;
		m_SectionTime = Random.Range(tunnelTimeMin, tunnelTimeMax);

		if (prefill)
		{
			m_LastPieceZ = GetCameraZ() - pieceLength;
		}
		else
		{
			m_LastPieceZ = spawnDistance - pieceLength;
		}

		if (marker)
		{
			SpawnPathMarker(m_LastPieceZ + pieceLength);
		}
		FillTunnel();
	}

	private void StartOpen(bool marker)
	{
		m_Active = false;
		m_MainTimer = 0f;
		m_SectionTime = Random.Range(openTimeMin, openTimeMax);

		if (marker)
		{
			SpawnPathMarker(m_LastPieceZ + pieceLength);
		}
	}

	private void FillTunnel()
	{
		while (m_LastPieceZ + pieceLength <= spawnDistance)
		{
			m_LastPieceZ += pieceLength;

			if (m_Pool.FloorCount > 0)
			{
				Spawn(m_Pool.GetFloor(Random.Range(0, m_Pool.FloorCount)), ETunnelPieceType.Floor, m_LastPieceZ);
			}
			if (m_Pool.WallCount > 0)
			{
				Spawn(m_Pool.GetWall(Random.Range(0, m_Pool.WallCount)), ETunnelPieceType.Wall, m_LastPieceZ);
			}
		}
	}

	private void SpawnPathMarker(float posZ)
	{
		Spawn(m_Pool.GetPathMarker(), ETunnelPieceType.PathMarker, posZ);
	}

	/// <summary>
	/// An empty pool (null piece) just leaves a gap.
	/// </summary>
	private void Spawn(WorldBuildTunnelPiece piece, ETunnelPieceType type, float posZ)
	{
		if (piece == null)
		{
			return;
		}

		piece.Place(type, new Vector3(0f, 0f, posZ));
		m_ActivePieces.Add(piece);
		if (type == ETunnelPieceType.PathMarker)
		{
			m_PathMarkerCount++;
		}
		else
		{
			m_TunnelPieceCount++;
		}
	}

	private void RemoveAt(int index)
	{
		if (m_ActivePieces[index] != null && m_ActivePieces[index].PieceType == ETunnelPieceType.PathMarker)
		{
			m_PathMarkerCount--;
		}
		else
		{
			m_TunnelPieceCount--;
		}
		m_ActivePieces.RemoveAt(index);
	}

	private void ReturnPiece(WorldBuildTunnelPiece piece)
	{
		if (piece == null || m_Pool == null)
		{
			return;
		}

		switch (piece.PieceType)
		{
		case ETunnelPieceType.Floor:
			m_Pool.ReturnFloor(piece.gameObject);
			break;
		case ETunnelPieceType.Wall:
			m_Pool.ReturnWall(piece.gameObject);
			break;
		case ETunnelPieceType.PathMarker:
			m_Pool.ReturnPathMarker(piece.gameObject);
			break;
		}
	}

	private float GetCameraZ()
	{
		if (m_Credits)
		{
			return m_CreditsManager.TunnelCamera.transform.position.z;
		}
		return Game.SceneCameraTransform != null ? Game.SceneCameraTransform.position.z : 0f;
	}
	#endregion
}
