/*
 * Spawns background structures during play or in the credits scene. In play, a structure appears
 * once traveled distance passes a random threshold, and each spawn sets a new threshold. In
 * credits, a countdown timer drives spawning instead. Each spawn picks one of three prefab pools
 * with equal chance, activates one structure from it, and adds it to a list. RemoveActiveStructure
 * shrinks that list and ReturnAll empties it.
 */
using UnityEngine;
using System.Collections.Generic;

public class StructureManager : MonoBehaviour
{
    private const int IMMEDIATE_SPAWN_DISTANCE_MARGIN = 150;

    [SerializeField]
    private bool credits = false;

    [SerializeField]
    private PrefabStructures prefabStructures;

    private CreditsManager m_CreditsManager;

    private List<StructureScript> m_ActiveStructures;

    private int m_DistanceToNext;

    private float m_SpawnTimer;
    private float m_SpawnTime;

    // Picks the structures apart from UnityEngine.Random, so the background leaves the level's random sequence as it was.
    private System.Random m_Random = new System.Random();

    private void Start()
    {
        m_ActiveStructures = new List<StructureScript>();

        // Get Credits Manager
        if(credits)
            m_CreditsManager = GameObject.Find("CreditsManager").GetComponent<CreditsManager>();
    }

    private void Update()
    {
        if(!CanUpdate())
            return;

        // New Structure?
        bool newStructure = false;
        if(credits)
        {
            // The countdown runs faster as the credits tunnel speed rises: at 0.5 it drops by one
            // per second. Before Activate the timer is 0, so the first update that passes
            // CanUpdate spawns at once.
            m_SpawnTimer -= Time.deltaTime * (0.5f + Tuner.CreditsTunnelSpeed);
            if(m_SpawnTimer <= 0f)
            {
                m_SpawnTimer = Random.Range(20f, 40f);
                newStructure = true;
            }
        }
        else
        {
            // Distance traveled
            if(Game.Level.TraveledDistance >= m_DistanceToNext)
            {
                // During warp, spawning waits until the speed change ends. The threshold stays
                // put, so the spawn happens on the first frame after the change finishes.
                if(Game.Level.LevelSpeedType != ELevelSpeedType.Warp || (Game.Level.LevelSpeedType == ELevelSpeedType.Warp && !Game.Level.LevelSpeedChanging))
                    newStructure = true;
            }
        }

        // Something new?
        if(newStructure)
        {
            StructureScript structure;
            switch(m_Random.Next(3))
            {
                case 0:  structure = prefabStructures.GetStructure(m_Random.Next(prefabStructures.StructureCount)); break;
                case 1:  structure = prefabStructures.GetLeftStructure(m_Random.Next(prefabStructures.LeftStructureCount)); break;
                default: structure = prefabStructures.GetRightStructure(m_Random.Next(prefabStructures.RightStructureCount)); break;
            }
            structure.Activate();
            m_ActiveStructures.Add(structure);

            if(!credits)
                SetDistanceToNext(false);
        }
    }

    public void Activate()
    {
        if(!Tuner.EnableBackgroundBuildings)
            return;
            
        // In credits, the first structure follows a short countdown. In play, the first threshold
        // uses the immediate distance range.
        if(credits)
            m_SpawnTimer = 0.5f;
        else
            SetDistanceToNext(true);
    }

    public void RemoveActiveStructure(StructureScript structure)
    {
        for(int i=0; i<m_ActiveStructures.Count; i++)
        {
            if(m_ActiveStructures[i] == structure)
            {
                m_ActiveStructures.RemoveAt(i);
                break;
            }
        }
    }

    public void ReturnAll()
    {
        if(m_ActiveStructures != null)
        {
            // The loop ends only if each ReturnObject call removes its entry from this list, as
            // RemoveActiveStructure does.
            while(m_ActiveStructures.Count > 0)
                m_ActiveStructures[0].ReturnObject();
        }
    }

    public void SetDistanceToNext(bool immediate)
    {
        if(credits)
            return;
            
        if(immediate)
            m_DistanceToNext = Game.Level.TraveledDistance+IMMEDIATE_SPAWN_DISTANCE_MARGIN+Random.Range(0, 600);
        else
        {
            int randomDistance = Random.Range(400, 600);
            // Gaps of 400 to 599 shrink as the multiplier rises. A multiplier of 1.5 gives a
            // modifier of 0.5, so 401 becomes 200.5, which rounds away from zero to 201. At 2 or
            // above the gap stays unscaled.
            float modifier = 2f - Tuner.TunnelSpeedMultiplier;
            if (modifier > 0)
            {
                float temp = (float)randomDistance * modifier;
                randomDistance = (int)System.Math.Round(temp, 0, System.MidpointRounding.AwayFromZero);
            }
            m_DistanceToNext = Game.Level.TraveledDistance + randomDistance;
        }
    }

    private bool CanUpdate()
    {
        // Promo mode bypasses every later check, including the credits manager's state.
        if(Tuner.PromoMode)
            return true;
            
        if(!Tuner.EnableBackgroundBuildings)
            return false;
            
        // The credits scene has no Game instance, so the game checks below are skipped there.
        if(credits)
            return m_CreditsManager.Active;
            
        if(Game.Entering || Game.Exiting)
            return false;

        if(Game.Intro || Game.IsGameOver() || Game.Paused)
            return false;
            
        return true;
    }
}
