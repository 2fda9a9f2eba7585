/*
 * Spawns interceptor enemies into three lane slots. A slot is reserved, and the player warned of
 * the curve side, as soon as each spawn timer starts. The SetTimer override chooses the next
 * position and side, marks the slot Taken in m_PositionOccupied and shows a side warning for the
 * whole interval; Generate then spawns there. Slots are freed when an interceptor is removed, and
 * Enable clears them all. When all three slots are taken, the spawn is skipped.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Runner-Core/Managers/Interceptor Manager")]
public class InterceptorManager : ManagerCoreScript
{
	//each spawn held up until warning appears
	//once warning show/active hold all positions that show
	//once player or other enemies occupy holding positions spawn in random non-occupied position
	
	// ------------------------------------------
	// Interceptors
	// ------------------------------------------
	
	/// <summary>
	/// The current active interceptors.
	/// </summary>
	private List<EnemyInterceptor> m_ActiveInterceptors;
	
	// ------------------------------------------
	// Next
	// ------------------------------------------
	
	/// <summary>
	/// The next position for the interceptor
	/// </summary>
	private EInterceptorPosition m_NextPosition;
	
	/// <summary>
	/// The next curve side for the interceptor
	/// </summary>
	private EInterceptorCurveSide m_NextSide;
	
	// ------------------------------------------
	// Size Positions 
	// ------------------------------------------
	
	/// <summary>
	/// The occupied positions.
	/// </summary>
	private EInterceptorPosition[] m_PositionOccupied;
	
	/// <summary>
	/// Temporary list for positions.
	/// </summary>
	private List<EInterceptorPosition> m_TempPositions;
	
	// ------------------------------------------
	// Setters / Getters
	// ------------------------------------------
	
	public List<EnemyInterceptor> ActiveInterceptors {
		get {return m_ActiveInterceptors;}
	}
	
	// ------------------------------------------
	// MonoBehaviour Functions
	// ------------------------------------------
	
	protected override void Start() {
		base.Start ();
		
		// Start must run before Enable, which clears the slot array created here.
		m_ActiveInterceptors = new List<EnemyInterceptor>();
		m_TempPositions = new List<EInterceptorPosition>();
		// One slot per lane. Slot index i stands for the position whose integer value is i, so
		// lane positions must be 0, 1 and 2. Each slot holds Free or Taken.
		m_PositionOccupied = new EInterceptorPosition[3];
	}
	
	// ------------------------------------------
	// ManagerCoreScript Functions
	// ------------------------------------------
	
	public override void Enable(EHazardZonePhase type, ELevelPath path, ELevelDepth depth, int length, int count, float spawnTime, float waitTime)
	{
		// Slots are cleared before base.Enable, because base.Enable calls the SetTimer override,
		// which reserves the first slot.
		ResetOccupiedPositions();
		base.Enable(type, path, depth, length, count, spawnTime, waitTime);
	}
	
	public override int ActiveCount() {
		return m_ActiveInterceptors.Count;
	}
	
	protected override void SetTimer() {
		base.SetTimer ();
		// Choosing here, not in Generate, holds the slot and shows the warning for the full spawn
		// interval. This runs on Enable and after each spawn that leaves more to come.
		SetNextValues();
		ShowWarning();
	}
	
	public void FreezeBullets()
	{
		for (int i = 0; i < m_ActiveInterceptors.Count; i++) 
		{
			m_ActiveInterceptors[i].FreezeBullets();
		}
	}
	
	public void UnfreezeBullets()
	{
		for (int i = 0; i < m_ActiveInterceptors.Count; i++) 
		{
			m_ActiveInterceptors[i].UnfreezeBullets();
		}
	}
	
	public void RemoveActiveInterceptor(EnemyInterceptor interceptor) {
		// The slot is freed before the list search, whether or not the interceptor is in the list.
		// Position must be a lane value because it indexes the three-slot array.
		SetFreePosition(interceptor.Position);
		for (int i = 0; i < m_ActiveInterceptors.Count; i++) {
			if (m_ActiveInterceptors[i] == interceptor) {
				m_ActiveInterceptors.RemoveAt(i);
				break;
			}
		}
	}
	
	// ------------------------------------------
	// Destroy Functions
	// ------------------------------------------
	
	public void ReturnAll() {
		if (m_ActiveInterceptors != null) {
			// The loop ends only if each ReturnObject call removes the interceptor from the list,
			// which through RemoveActiveInterceptor also frees its slot.
			while (m_ActiveInterceptors.Count > 0) {
				m_ActiveInterceptors[0].ReturnObject();
			}
		}
	}
	
	// ------------------------------------------
	// Functions
	// ------------------------------------------
	
	private void ResetOccupiedPositions()
	{
		for (int i = 0; i < m_PositionOccupied.Length; i ++)
		{
			m_PositionOccupied[i] = EInterceptorPosition.Free;
		}
	}
	
	protected override void Generate() {
		// Taken means no slot was free when the timer started. The base class has already counted
		// this spawn, so it is dropped.
		if (m_NextPosition == EInterceptorPosition.Taken) {
			return;
		}
		
		EnemyInterceptor interceptor = Game.PrefabInterceptors.Getinterceptor(m_Type);
		// The reserved slot stays Taken until RemoveActiveInterceptor frees it.
		interceptor.Position = m_NextPosition;
		interceptor.CurveSide = m_NextSide;
		interceptor.SetAsTarget(false);
		interceptor.transform.position = Vector3.zero;
		interceptor.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;
		interceptor.Activate();
		
		m_ActiveInterceptors.Add(interceptor);
	}
	
	private void ShowWarning() {
		// The warning follows the curve side, not the lane, and gets the full timer just set.
		switch (m_NextSide) {
		case EInterceptorCurveSide.Left:
			Game.SideWarningManager.ShowWarning(ESideWarningPosition.Left, m_SpawnTimer);
			break;
		case EInterceptorCurveSide.Right:
			Game.SideWarningManager.ShowWarning(ESideWarningPosition.Right, m_SpawnTimer);
			break;
		}
	}
	
	private void SetNextValues()
	{
		if (m_Path == ELevelPath.Rand || m_Path == ELevelPath.Left || m_Path == ELevelPath.Middle || m_Path == ELevelPath.Right) {
			// A fixed lane is also reserved through the slot array; GetFreePosition prefers the
			// configured lane and falls back to a random free lane.
			m_NextPosition = GetFreePosition();
		} else {
			switch (m_Path) {
			case ELevelPath.Left:
				m_NextPosition = EInterceptorPosition.Left;
				break;
			case ELevelPath.Middle:
				m_NextPosition = EInterceptorPosition.Middle;
				break;
			case ELevelPath.Right:
				m_NextPosition = EInterceptorPosition.Right;
				break;
			}
		}
		// Even odds for a left or right curve side.
		if (Random.Range(1,3) == 1) {
			m_NextSide = EInterceptorCurveSide.Left;
		} else {
			m_NextSide = EInterceptorCurveSide.Right;
		}
	}
	
	// ------------------------------------------
	// Positions
	// ------------------------------------------
	
	private void SetFreePosition(EInterceptorPosition position)
	{
		int pos = (int)position;
		m_PositionOccupied[pos] = EInterceptorPosition.Free;
	}
	
	private EInterceptorPosition GetFreePosition()
	{
		// Scans for free slots. The first free slot that matches a fixed Left, Middle or Right
		// m_Path is taken at once. Otherwise every free slot is gathered and one is picked at
		// random, so Rand always picks at random. Example: with slots Taken, Free, Free and m_Path
		// Left, slot 1 or 2 is picked.
		m_TempPositions.Clear();
		for (int i = 0; i < m_PositionOccupied.Length; i ++)
		{
			EInterceptorPosition occupied = m_PositionOccupied[i];
			
			if (occupied == EInterceptorPosition.Free)
			{
				EInterceptorPosition pos = (EInterceptorPosition)i;
				
				if (m_Path == ELevelPath.Left && pos == EInterceptorPosition.Left || 
					m_Path == ELevelPath.Middle && pos == EInterceptorPosition.Middle || 
						m_Path == ELevelPath.Right && pos == EInterceptorPosition.Right)
				{
					m_PositionOccupied[i] = EInterceptorPosition.Taken;
					return pos;
				} else {
					m_TempPositions.Add(pos);
				}
			}
		}
		
		if (m_TempPositions.Count > 0)
		{
			int r = Random.Range(0, m_TempPositions.Count);
			EInterceptorPosition pos = m_TempPositions[r];
			m_PositionOccupied[(int)pos] = EInterceptorPosition.Taken;
			return pos;
		}
		
		// All three slots are taken, and Generate skips on this value.
		return EInterceptorPosition.Taken;
	}
}
