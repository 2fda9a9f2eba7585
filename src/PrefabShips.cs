/*
 * Instantiates the player's ship once, choosing the hull from ShipHullData.SelectedShip and the
 * reflective or diffuse variant of that hull from the tuner setting. The result is a single
 * object, not a pool.
 */
using UnityEngine;
using System;
using Com.Ansca.Corona;
using Prime31;

//-------------------------------------------------------------------------------

public class PrefabShips : PrefabsCoreScript
{
    [SerializeField] private ShipLookup[] shipPrefabs;

    private GameObject m_InGameShip;
	
	public override void Initialize()
	{
		if (!m_Initialize)
			return;

		if (Tuner.PromoMode)
			return;

        EShipHull hull = ShipHullData.SelectedShip;

        // The first ShipLookup whose hull matches is used; later entries with the same hull are
        // ignored.
        for (int i = 0; i < shipPrefabs.Length; i++)
        {
            if (shipPrefabs[i].ShipHull == hull)
            {
                if (Tuner.EnablePlayerReflections)
                {
                    m_InGameShip = (GameObject)UnityEngine.Object.Instantiate(shipPrefabs[i].NormalReflection);
                }
                else 
                {
                    m_InGameShip = (GameObject)UnityEngine.Object.Instantiate(shipPrefabs[i].NormalDiffuse);
                }
                break;
            }
        }

        m_InGameShip.layer = LayerUtils.LAYER_ID_PLAYER;

        m_Initialize = false;
	}

    /// <summary>
    /// Activates and returns the same instance on every call.
    /// </summary>
    public GameObject GetInGameShip()
    {
        m_InGameShip.SetActive(true);
        return m_InGameShip;
    }
}
