/*
 * Pools tunnel floor and wall pieces, with a separate sub-pool for each prefab variant. It also
 * keeps one pool built from a single asteroid wall prefab, which is handed out through the path
 * marker methods. Initialize builds the pools once, then Init calls Init on every
 * WorldBuildTunnelPiece and gives it a foreground material. Callers pick a variant by index in
 * GetFloor and GetWall, within the range reported by FloorCount and WallCount. They hand pieces
 * back through the matching Return method, which searches every variant.
 */
using UnityEngine;

public class PrefabTunnelPieces : PrefabsCoreScript
{
    //################################################################################
    #region VARIABLES

    [SerializeField]
    private int floorPoolCount;
    [SerializeField]
    private int wallPoolCount;
    [SerializeField]
    private int asteroidWallCount;

    [SerializeField]
    private GameObject[] floorPrefab;
    [SerializeField]
    private GameObject[] wallPrefab;
    [SerializeField]
    private GameObject asteroidWallPrefab;

    private System.Collections.Generic.List<System.Collections.Generic.List<Container>> floorList;
    private System.Collections.Generic.List<System.Collections.Generic.List<Container>> wallList;
    private System.Collections.Generic.List<Container> asteroidWallList;
     
    #endregion
    //################################################################################
    #region MONOBEHAVIOUR FUNCTIONS
    //################################################################################

    public int FloorCount { get { return floorList.Count; } }
    public int WallCount { get { return wallList.Count; } }

    public override void Initialize()
    {
        if (!m_Initialize)
        {
            return;
        }

        // Each non-null floor prefab gets floorPoolCount copies. A null entry leaves an empty
        // sub-list, so indices still line up with floorPrefab.
        floorList = CreatePool(floorPrefab, floorPoolCount);
        wallList = CreatePool(wallPrefab, wallPoolCount);
        asteroidWallList = CreatePool(asteroidWallPrefab, asteroidWallCount);

        Init();

        m_Initialize = false;
    }

    #endregion
    //################################################################################
    #region PUBLIC FUNCTIONS
    //################################################################################

    public void Clear()
    {
        ClearList(floorList);
        ClearList(wallList);
        ClearList(asteroidWallList);
    }

    public WorldBuildTunnelPiece GetFloor(int index)
    {
        // index selects the variant sub-list. An index outside 0..FloorCount-1 throws, and a null
        // return means that variant has no free piece left.
        GameObject go = GetItem(floorList, index);
        if (go)
        {
            return go.GetComponent<WorldBuildTunnelPiece>();
        }

        return null;
    }

    public WorldBuildTunnelPiece GetWall(int index)
    {
        GameObject go = GetItem(wallList, index);
        if (go)
        {
            return go.GetComponent<WorldBuildTunnelPiece>();
        }

        return null;
    }

    public WorldBuildTunnelPiece GetPathMarker()
    {
        // Draws from asteroidWallList, the flat pool built from asteroidWallPrefab.
        GameObject go = GetItem(asteroidWallList);
        if (go)
        {
            return go.GetComponent<WorldBuildTunnelPiece>();
        }

        return null;
    }

    public void ReturnFloor(GameObject item)
    {
        // ReturnItem searches the variant sub-lists in order and stops at the first one that held
        // the item, so callers do not pass the index back.
        ReturnItem(floorList, item);
    }

    public void ReturnWall(GameObject item)
    {
        ReturnItem(wallList, item);
    }

    public void ReturnPathMarker(GameObject item)
    {
        ReturnItem(asteroidWallList, item);
    }

    #endregion
    //################################################################################
    #region PRIVATE FUNCTIONS
    //################################################################################

    private void Init()
    {
        // The material source is looked up once, by object name. When a CreditsManager object is
        // in the scene, its ForegroundMaterial is used; otherwise the one on Game is used.
        GameObject creditsManagerGo = GameObject.Find("CreditsManager");
        CreditsManager creditsManager = null;
        if (creditsManagerGo != null)
        {
            creditsManager = creditsManagerGo.GetComponent<CreditsManager>();
        }

        for (int i = 0; i < floorList.Count; i++)
        {
            System.Collections.Generic.List<Container> containers = floorList[i];
            for (int j = 0; j < containers.Count; j++)
            {
                GameObject go = containers[j].item;
                WorldBuildTunnelPiece worldBuildTunnelPiece = go.GetComponent<WorldBuildTunnelPiece>();
                // Init runs before SetMaterial for each piece. The material is chosen here, at
                // pool creation, and nothing in this class sets it again when a piece is reused.
                worldBuildTunnelPiece.Init();

                if (creditsManager)
                {
                    worldBuildTunnelPiece.SetMaterial(creditsManager.ForegroundMaterial.ChosenMaterial);
                }
                else
                {
                    worldBuildTunnelPiece.SetMaterial(Game.ForegroundMaterial.ChosenMaterial);
                }
            }
        }

        for (int i = 0; i < wallList.Count; i++)
        {
            System.Collections.Generic.List<Container> containers = wallList[i];
            for (int j = 0; j < containers.Count; j++)
            {
                GameObject go = containers[j].item;
                WorldBuildTunnelPiece worldBuildTunnelPiece = go.GetComponent<WorldBuildTunnelPiece>();
                worldBuildTunnelPiece.Init();

                if (creditsManager)
                {
                    worldBuildTunnelPiece.SetMaterial(creditsManager.ForegroundMaterial.ChosenMaterial);
                }
                else
                {
                    worldBuildTunnelPiece.SetMaterial(Game.ForegroundMaterial.ChosenMaterial);
                }
            }
        }

        // asteroidWallList is a flat list, so this loop has one level instead of the two used for
        // floors and walls.
        for (int i = 0; i < asteroidWallList.Count; i++)
        {
            GameObject go = asteroidWallList[i].item;
            WorldBuildTunnelPiece worldBuildTunnelPiece = go.GetComponent<WorldBuildTunnelPiece>();
            worldBuildTunnelPiece.Init();

            if (creditsManager)
            {
                worldBuildTunnelPiece.SetMaterial(creditsManager.ForegroundMaterial.ChosenMaterial);
            }
            else
            {
                worldBuildTunnelPiece.SetMaterial(Game.ForegroundMaterial.ChosenMaterial);
            }
        }
    }

    #endregion
    //################################################################################
}
