/*
 * Creates a fixed pool of lane warning faders, back-train warning scripts and their icons for each
 * of the three level paths, then hands out free pool entries on request. Init must run before
 * either Show method, since both index the arrays it builds. Clear destroys every pooled object
 * and nulls the arrays. When every entry for a path is in use, a request gets nothing.
 */
using UnityEngine;

public class LaneWarningManager : MonoBehaviour
{
    [SerializeField]
    private GameObject laneWarningPrefab;
    [SerializeField]
    private GameObject backTrainWarningScriptPrefab;
    [SerializeField]
    private GameObject backTrainWarningIconPrefab;
    /// <summary>
    /// Pool size per path; each path gets this many of each warning kind.
    /// </summary>
    [SerializeField]
    private int warningCount;

    private WarningFader[][] m_LaneWarnings;
    private BackTrainWarning[][] m_BackTrainWarnings;
    private GameObject[][] m_BackTrainIcons;

    public void Init()
    {
        // Index i is cast to ELevelPath here, and the Show methods cast the path back to int to
        // index these arrays.
        m_LaneWarnings = new WarningFader[3][];
        m_BackTrainWarnings = new BackTrainWarning[3][];
        m_BackTrainIcons = new GameObject[3][];
        for (int i = 0; i < m_LaneWarnings.Length; i++)
        {
            ELevelPath path = (ELevelPath)i;
            m_LaneWarnings[i] = new WarningFader[warningCount];
            m_BackTrainWarnings[i] = new BackTrainWarning[warningCount];
            m_BackTrainIcons[i] = new GameObject[warningCount];
            for (int j = 0; j < warningCount; j++)
            {
                GameObject laneWarning = (GameObject)Instantiate(laneWarningPrefab);
                GameObject backTrainWarning = (GameObject)Instantiate(backTrainWarningScriptPrefab);
                // Names carry the path and slot indices, e.g. "BackTrainWarningScript_2_0" for
                // path 2, slot 0.
                backTrainWarning.name = "BackTrainWarningScript_" + i.ToString() + "_" + j.ToString();

                GameObject backTrainIcon = (GameObject)Instantiate(backTrainWarningIconPrefab);
                backTrainIcon.name = "BackTrainWarningIcon_" + i.ToString() + "_" + j.ToString();

                BackTrainWarning backTrainWarningScript = backTrainWarning.GetComponent<BackTrainWarning>();

                switch (path)
                {
                    case ELevelPath.Left:
                        // The left lane uses the negated X of the right path, mirroring it about
                        // zero. The back-train script gets a start point at z -36.2 and an end
                        // point at z 500.
                        laneWarning.transform.position = new Vector3(-Game.Level.GetLevelPathX(ELevelPath.Right), -3f, 0f);
                        backTrainWarningScript.Init(
                            backTrainIcon, 
                            new Vector3(-Game.Level.GetLevelPathX(ELevelPath.Right), -2.9f, -36.2f), 
                            new Vector3(-Game.Level.GetLevelPathX(ELevelPath.Right), -2.9f, 500.0f));
                        break;
                    case ELevelPath.Middle:
                        laneWarning.transform.position = new Vector3(0f, -3f, 0f);
                        backTrainWarningScript.Init(
                            backTrainIcon,
                            new Vector3(0f, -2.9f, -36.2f),
                            new Vector3(0f, -2.9f, 500.0f));
                        break;
                    case ELevelPath.Right:
                        laneWarning.transform.position = new Vector3(Game.Level.GetLevelPathX(ELevelPath.Right), -3f, 0f);
                        backTrainWarningScript.Init(
                            backTrainIcon, 
                            new Vector3(Game.Level.GetLevelPathX(ELevelPath.Right), -2.9f, -36.2f), 
                            new Vector3(Game.Level.GetLevelPathX(ELevelPath.Right), -2.9f, 500.0f));
                        break;
                }

                WarningFader wf = laneWarning.GetComponent<WarningFader>();
                wf.Init();
                m_LaneWarnings[i][j] = wf;

                m_BackTrainWarnings[i][j] = backTrainWarningScript;
                m_BackTrainIcons[i][j] = backTrainIcon;
            }
        }
    }

    /// <summary>
    /// The null checks let Clear run before Init or after an earlier Clear. Icons are destroyed in
    /// the back-train loop because they share its indices.
    /// </summary>
    public void Clear()
    {
        if (m_LaneWarnings != null)
        {
            for (int i = 0; i < m_LaneWarnings.Length; i++)
            {
                for (int j = 0; j < m_LaneWarnings[i].Length; j++)
                {
                    Destroy(m_LaneWarnings[i][j].gameObject);
                }
            }
        }
        if (m_BackTrainWarnings != null)
        {
            for (int i = 0; i < m_BackTrainWarnings.Length; i++)
            {
                for (int j = 0; j < m_BackTrainWarnings[i].Length; j++)
                {
                    Destroy(m_BackTrainWarnings[i][j].gameObject);
                    Destroy(m_BackTrainIcons[i][j]);
                }
            }
        }
        // Lane warnings, back train warning objects and their icons are all destroyed here.
        m_LaneWarnings = null;
        m_BackTrainWarnings = null;
        m_BackTrainIcons = null;
    }

    public WarningFader ShowLaneWarning(ELevelPath path, float duration)
    {
        WarningFader warning = null;
        int p = (int)path;
        // Linear search for the first fader whose game object is inactive; a null return means
        // this path's pool is exhausted.
        for (int i = 0; i < m_LaneWarnings[p].Length; i++)
        {
            if (!m_LaneWarnings[p][i].gameObject.activeSelf)
            {
                warning = m_LaneWarnings[p][i];
                break;
            }
        }
        if (warning != null)
        {
            // Adds 0.3 seconds to the requested duration, e.g. 2.0 becomes 2.3 before it is set on
            // the fader.
            duration += 0.3f;
            warning.Duration = duration;
            warning.Activate();
        }
        return warning;
    }

    public void ShowBackTrainWarning(ELevelPath path, float duration)
    {
        int p = (int)path;
        // A free entry is found by the script's Active flag rather than by object activity; if
        // none is free, the request is dropped.
        for (int i = 0; i < m_BackTrainWarnings[p].Length; i++)
        {
            if(!m_BackTrainWarnings[p][i].Active)
            {
                m_BackTrainWarnings[p][i].Activate(duration);
                break;
            }
        }
    }
}
