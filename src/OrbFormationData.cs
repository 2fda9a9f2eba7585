using System.Xml.XPath;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// This Manager controls loads the Data of the obstacles
/// </summary>
public class OrbFormationData : MonoBehaviourSingletonPersistent<OrbFormationData>
{
	[SerializeField] private TextAsset[] m_SingleColorFile;

	// Single Color
	private List<OrbFormation> m_SingleColorFormations;
	private int m_SingleColorIndex;

	// Use this for initialization
	private void Start()
	{
		m_SingleColorFormations = new List<OrbFormation>();

		CreateSingleColorFormations();

		ResetSingleColor();
	}

	/// <summary>
	/// Hands out formations in shuffled order; once every one has been used, the list is reshuffled
	/// and reset before the next call.
	/// </summary>
	public OrbFormation GetNextSingleColorFormation()
	{
		// Throws if no files are assigned, because the list is empty.
		OrbFormation formation = m_SingleColorFormations[m_SingleColorIndex];

		m_SingleColorIndex++;
		if(m_SingleColorIndex == m_SingleColorFormations.Count)
		{
			ResetSingleColor();
		}

		return formation;
	}

	private void ResetSingleColor()
	{
		m_SingleColorIndex = 0;

		ShuffleFormations(m_SingleColorFormations);

		foreach(OrbFormation formation in m_SingleColorFormations)
		{
			formation.Reset();
		}
	}

	/// <summary>
	/// Fisher-Yates shuffle; Random.Range with ints excludes the upper bound, so any index from i
	/// to Count-1 can be picked, i included.
	/// </summary>
	private void ShuffleFormations(List<OrbFormation> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			OrbFormation temp = list[i];
			int randomIndex = Random.Range(i, list.Count);
			list[i] = list[randomIndex];
			list[randomIndex] = temp;
		}
	}

	private void CreateSingleColorFormations()
	{
		for(int k = 0; k < m_SingleColorFile.Length; k++)
		{
			// One file is one formation; each line is a row and each tab moves to the next lane.
			string str = m_SingleColorFile[k].ToString();
			string[] lines = str.Split('\n');

			// create formation
			OrbFormation formation = new OrbFormation();
			formation.Init();
			// NOTE: Since lines are included by the most previous (the one in the Top)
			// we so need to start from the latest line in our file
			for(int i = lines.Length - 1; i >= 0; i--)
			{
				string line = lines[i];

				OrbLine orbLine = new OrbLine();
				orbLine.SingleColor = true;
				orbLine.LeftOccupied = false;
				orbLine.CenterOccupied = false;
				orbLine.RightOccupied = false;
				int tabIndex = 0;

				for(int j = 0; j < line.Length; j++)
				{
					char character = line[j];
					if(character == '\t')
					{
						tabIndex++;
					}
					else if(character == 'o')
					{
						switch(tabIndex)
						{
							case 0:
								orbLine.LeftOccupied = true;
							break;
							
							case 1:
								orbLine.CenterOccupied = true;
							break;

							case 2:
								orbLine.RightOccupied = true;
							break;
						}
					}
				}

				// Blank lines, such as a trailing newline, still add an empty row.
				formation.AddLine(orbLine);
			}
			// add formation to list
			m_SingleColorFormations.Add(formation);
		}
	}
}
