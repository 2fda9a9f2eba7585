using System.Collections.Generic;

/// <summary>
/// Orb lines in spawn order with a read cursor; Reset rewinds it for the next use.
/// </summary>
public class OrbFormation
{
	private List<OrbLine> m_Lines;
	private int m_Index;

	public void Init()
	{
		m_Lines = new List<OrbLine>();
		m_Index = 0;
	}

	public void AddLine(OrbLine line)
	{
		m_Lines.Add(line);
	}

	public bool IsLinesAvailable()
	{
		return m_Index < m_Lines.Count;
	}

	public OrbLine GetNextLine()
	{
		OrbLine line = m_Lines[m_Index];
		m_Index++;
		return line;
	}

	public void Reset()
	{
		m_Index = 0;
	}
}
