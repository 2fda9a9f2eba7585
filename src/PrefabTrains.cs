/*
 * Keeps four pools of pre-instantiated train objects: engine and cargo, each in a forward and a
 * reverse form, handed out and taken back through the base class's Container lists. Initialize
 * must run first. It picks the reflective or plain material for the four prefabs from
 * Tuner.EnableEnemyReflections, fills each pool with its serialized count, and calls Init on every
 * pooled ObstacleScript. The reverse flag chooses the list on both the get and the return side, so
 * an object has to be returned with the same flag it was fetched with.
 */
using UnityEngine;

public class PrefabTrains : PrefabsCoreScript
{
    //################################################################################
    #region VARIABLES

    [SerializeField]
    private Material materialPlain;
    [SerializeField]
    private Material materialReflection;

    [SerializeField]
    private int poolCountCar;
    [SerializeField]
    private int poolCountCargo;
    [SerializeField]
    private int poolCountReverseCar;
    [SerializeField]
    private int poolCountReverseCargo;

    [SerializeField]
    private GameObject prefabEngine;
    [SerializeField]
    private GameObject prefabCargo;
    [SerializeField]
    private GameObject prefabReverseEngine;
    [SerializeField]
    private GameObject prefabReverseCargo;

    private System.Collections.Generic.List<Container> listEngine;
    private System.Collections.Generic.List<Container> listCargo;
    private System.Collections.Generic.List<Container> listReverseEngine;
    private System.Collections.Generic.List<Container> listReverseCargo;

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

        // The material pass works on the prefabs and runs before CreatePool, so the pooled copies
        // are instantiated from the prefabs as they stand after it.
        if (Tuner.EnableEnemyReflections)
        {
            MaterialUtils.SetMaterial(prefabEngine, materialReflection);
            MaterialUtils.SetMaterial(prefabCargo, materialReflection);
            MaterialUtils.SetMaterial(prefabReverseEngine, materialReflection);
            MaterialUtils.SetMaterial(prefabReverseCargo, materialReflection);
        }
        else
        {
            MaterialUtils.SetMaterial(prefabEngine, materialPlain);
            MaterialUtils.SetMaterial(prefabCargo, materialPlain);
            MaterialUtils.SetMaterial(prefabReverseEngine, materialPlain);
            MaterialUtils.SetMaterial(prefabReverseCargo, materialPlain);
        }

        #endregion

        // A pool count of zero gives an empty list, and the matching Get call then always returns
        // null.
        listEngine = CreatePool(prefabEngine, poolCountCar);
        listCargo = CreatePool(prefabCargo, poolCountCargo);
        listReverseEngine = CreatePool(prefabReverseEngine, poolCountReverseCar);
        listReverseCargo = CreatePool(prefabReverseCargo, poolCountReverseCargo);

        // Init looks up an ObstacleScript on every pooled object, so each of the four prefabs
        // needs that component, or the call fails with a null reference.
        Init();

        m_Initialize = false;
    }

    #endregion
    //################################################################################
    #region PUBLIC FUNCTIONS
    //################################################################################

    public void Clear()
    {
        // Destroys every pooled object and empties the lists. m_Initialize stays false, so a later
        // Initialize returns early, and the Get methods then find nothing and return null.
        ClearList(listEngine);
        ClearList(listCargo);
        ClearList(listReverseEngine);
        ClearList(listReverseCargo);
    }

    public Train GetEngine(bool reverse)
    {
        GameObject go = null;
        if (reverse)
        {
            go = GetItem(listReverseEngine);
        }
        else
        {
            go = GetItem(listEngine);
        }

        // GetItem returns null once every engine in the chosen list is in use, because the pool
        // does not grow.
        if (go)
        {
            return go.GetComponent<Train>();
        }

        return null;
    }

    public Train GetCargo(bool reverse)
    {
        GameObject go = null;
        if (reverse)
        {
            go = GetItem(listReverseCargo);
        }
        else
        {
            go = GetItem(listCargo);
        }

        if (go)
        {
            return go.GetComponent<Train>();
        }

        return null;
    }

    /// <summary>
    /// If the item is not an in-use member of the chosen list, ReturnItem finds no match and
    /// nothing changes, so the object stays active.
    /// </summary>
    public void ReturnEngine(GameObject item, bool reverse)
    {
        if (reverse)
        {
            ReturnItem(listReverseEngine, item);
        }
        else
        {
            ReturnItem(listEngine, item);
        }
    }

    public void ReturnCargo(GameObject item, bool reverse)
    {
        if (reverse)
        {
            ReturnItem(listReverseCargo, item);
        }
        else
        {
            ReturnItem(listCargo, item);
        }
    }

    #endregion
    //################################################################################
    #region PRIVATE FUNCTIONS
    //################################################################################

    private void Init()
    {
        InitObstacleScript(listEngine);
        InitObstacleScript(listCargo);
        InitObstacleScript(listReverseEngine);
        InitObstacleScript(listReverseCargo);
    }

    #endregion
    //################################################################################
}
