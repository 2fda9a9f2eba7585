/// <summary>
/// One row of a pocket: what hazard to spawn, where, how many, how often, and how long to wait
/// after it (-1 = until the hazard is cleared). LevelPhase hands the values to EnemyManager.
/// </summary>
public class Encounter
{
	private EHazardZonePhase m_Type;
	private ELevelPath m_Path;
	private ELevelDepth m_Depth;
	private int m_Length;
	private int m_Count;
	private float m_SpawnTime;
	private float m_WaitTime;

	public Encounter(EHazardZonePhase type, ELevelPath path, ELevelDepth depth, int length, int count, float spawnTime, float waitTime)
	{
		m_Type = type;
		m_Path = path;
		m_Depth = depth;
		m_Length = length;
		m_Count = count;
		m_SpawnTime = spawnTime;
		m_WaitTime = waitTime;
	}

	public EHazardZonePhase GetHazardType() { return m_Type; }
	public ELevelPath GetPath() { return m_Path; }
	public ELevelDepth GetDepth() { return m_Depth; }
	public int GetHazardLength() { return m_Length; }
	public int GetHazardCount() { return m_Count; }
	public float GetSpawnTime() { return m_SpawnTime; }
	public float GetWaitTime() { return m_WaitTime; }
}
