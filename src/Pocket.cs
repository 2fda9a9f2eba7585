using System.Collections.Generic;

/// <summary>
/// A level segment: encounters handed out in order through a read cursor, for travelled
/// distances DistanceMin..DistanceMax. Pockets are reused, so Reset rewinds the cursor.
/// </summary>
public class Pocket
{
	public int DistanceMin;
	public int DistanceMax;

	private List<Encounter> m_Encounters;
	private int m_Index;

	public void Init()
	{
		m_Encounters = new List<Encounter>();
		m_Index = 0;
	}

	public void AddEncounter(EHazardZonePhase type, ELevelPath path, ELevelDepth depth, int length, int count, float spawnTime, float waitTime)
	{
		m_Encounters.Add(new Encounter(type, path, depth, length, count, spawnTime, waitTime));
	}

	public bool EncounterLeft()
	{
		return m_Index < m_Encounters.Count;
	}

	/// <summary>
	/// Returns the next encounter and moves the cursor on; call only while EncounterLeft().
	/// </summary>
	public Encounter GetNextEncounter()
	{
		Encounter encounter = m_Encounters[m_Index];
		m_Index++;
		return encounter;
	}

	public void Reset()
	{
		m_Index = 0;
	}

	/// <summary>
	/// The hazard type when every enemy encounter of this pocket has the same one, else Invalid.
	/// Orbs and crates are not enemies and do not count.
	/// </summary>
	public EHazardZonePhase GetSingleTypeEnemy()
	{
		EHazardZonePhase single = EHazardZonePhase.Invalid;
		foreach(Encounter encounter in m_Encounters)
		{
			EHazardZonePhase type = encounter.GetHazardType();
			if(type == EHazardZonePhase.Invalid || type == EHazardZonePhase.Orb || type == EHazardZonePhase.Crate || type == EHazardZonePhase.Max)
				continue;
			if(single == EHazardZonePhase.Invalid)
				single = type;
			else if(single != type)
				return EHazardZonePhase.Invalid;
		}
		return single;
	}
}
