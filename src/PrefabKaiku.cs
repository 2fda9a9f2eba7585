/*
 * Creates the single queen object rather than a pool: the goose prefab when the easter-egg setting
 * is on, otherwise the queen prefab, and either must carry a KaikuQueen component.
 */
using UnityEngine;
using System;
using Com.Ansca.Corona;
using Prime31;

//-------------------------------------------------------------------------------

public class PrefabKaiku : PrefabsCoreScript
{
	[SerializeField] private GameObject queenPrefab;
	[SerializeField] private GameObject goosePrefab;

	private KaikuQueen m_QueenScript;
	
	public override void Initialize()
	{
		if (!m_Initialize)
			return;

		// In promo mode nothing is created and m_Initialize stays set, so GetQueen keeps returning
		// null.
		if (Tuner.PromoMode)
			return;

		if (Tuner.EnableKaikuEasterEgg)
		{
			GameObject go = UnityEngine.Object.Instantiate(goosePrefab) as GameObject;
			m_QueenScript = go.GetComponent<KaikuQueen>();
		}
		else
		{
			GameObject go = UnityEngine.Object.Instantiate(queenPrefab) as GameObject;
			m_QueenScript = go.GetComponent<KaikuQueen>();
		}

		Init();
		
		m_Initialize = false;
	}

	public void Clear()
	{
		if (m_QueenScript != null)
			UnityEngine.Object.Destroy(m_QueenScript.gameObject);
	}

	public KaikuQueen GetQueen()
	{
		return m_QueenScript;
	}
	
	private void Init()
	{
		m_QueenScript.Init();
	}
}
