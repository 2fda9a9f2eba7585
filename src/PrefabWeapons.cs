/*
 * Supplies weapon and drone objects by cloning prefabs from three serialized arrays, without any
 * pooling. Initialize first sets the reflective or plain material on every prefab according to
 * Tuner.EnableEnemyReflections. Clones made afterwards therefore come from the prefabs in that
 * state.
 */
using UnityEngine;

public class PrefabWeapons : PrefabsCoreScript
{
    //################################################################################
    #region VARIABLES

    [SerializeField]
    private Material materialPlain;
    [SerializeField]
    private Material materialReflection;

    [SerializeField]
    private GameObject[] cannon;
    [SerializeField]
    private GameObject[] plasma;
    [SerializeField]
    private GameObject[] topDrone;

    #endregion
    //################################################################################
    #region MONOBEHAVIOUR FUNCTIONS
    //################################################################################

    public override void Initialize()
    {
        if (!m_Initialize)
        {
            return;
        }

        #region Materials

        if (Tuner.EnableEnemyReflections)
        {
            for (int i = 0; i < cannon.Length; i++)
            {
                MaterialUtils.SetMaterial(cannon[i], materialReflection);
            }

            for (int i = 0; i < plasma.Length; i++)
            {
                MaterialUtils.SetMaterial(plasma[i], materialReflection);
            }

            for (int i = 0; i < topDrone.Length; i++)
            {
                MaterialUtils.SetMaterial(topDrone[i], materialReflection);
            }
        }
        else
        {
            for (int i = 0; i < cannon.Length; i++)
            {
                MaterialUtils.SetMaterial(cannon[i], materialPlain);
            }

            for (int i = 0; i < plasma.Length; i++)
            {
                MaterialUtils.SetMaterial(plasma[i], materialPlain);
            }

            for (int i = 0; i < topDrone.Length; i++)
            {
                MaterialUtils.SetMaterial(topDrone[i], materialPlain);
            }
        }

        #endregion

        // Unlike the pooled subclasses, no objects are created here. Only the flag is cleared, so
        // the material pass runs once.
        m_Initialize = false;
    }

    #endregion
    //################################################################################
    #region PUBLIC FUNCTIONS
    //################################################################################

    public GameObject GetDrone(int level)
    {
        // level is used directly as an array index, so a value outside topDrone's bounds throws.
        // Each call makes a new clone, and nothing in this class keeps or destroys it.
        return (GameObject)Instantiate(topDrone[level]);
    }

    public GameObject GetWeapon(EWeaponType type, int level)
    {
        switch (type)
        {
            // Laser maps to the cannon array, and level indexes that array the same way as in
            // GetDrone.
            case EWeaponType.Laser:
                {
                    return (GameObject)Instantiate(cannon[level]);
                }

            case EWeaponType.Plasma:
                {
                    return (GameObject)Instantiate(plasma[level]);
                }

            // Any weapon type other than Laser and Plasma yields null rather than an object.
            default:
                {
                    return null;
                }
        }
    }

    #endregion
    //################################################################################
}
