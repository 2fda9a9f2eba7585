/*
 * Builds rows of dot indicators and toggles each dot between a full and an empty look. Init
 * creates groupLength group objects. Inside each group it places dotLength pairs of full and empty
 * prefab instances, with both copies of a pair at the same x offset. Every instance is kept in
 * flat arrays indexed by groupIndex * dotLength + dotIndex, and the four Show/Hide methods
 * recompute that index. Init must run before every other method except HideAll.
 */
using UnityEngine;

public class DotLookup :MonoBehaviour
{
    private const float DOT_MARGIN = 0.5780649f;
    [SerializeField] private int groupLength;
    [SerializeField] private int dotLength;
    [SerializeField] private float dotMargin;
    [SerializeField] private GameObject fullPrefab;
    [SerializeField] private GameObject emptyPrefab;

    private GameObject[] dotGroup;
    private GameObject[] dotFull;
    private GameObject[] dotEmpty;

    /// <summary>
    /// Allocates all three arrays from the serialized sizes and fills them. Calling it again builds
    /// a new set and drops the array references to the earlier objects without destroying them.
    /// </summary>
    public void Init()
    {
        dotGroup = new GameObject[groupLength];
        dotFull = new GameObject[groupLength * dotLength];
        dotEmpty = new GameObject[groupLength * dotLength];

        for( int groupIndex = 0; groupIndex < groupLength; groupIndex++ )
        {
            GameObject theGroup = new GameObject();
            theGroup.name = "DotGroup_"+groupIndex;
            dotGroup[groupIndex] = theGroup;

            for( int i = 0; i < dotLength; i++ )
            {
                // Dots step along local x by dotMargin: with dotMargin 0.5, dot 3 sits at x = 1.5
                // inside its group.
                float margin = i * dotMargin;
                GameObject full = (GameObject)Instantiate(fullPrefab);
                full.name = "DotBright_"+i;
                GameObject empty = (GameObject)Instantiate(emptyPrefab);
                empty.name = "DotDim_"+i;


                // Full and empty copies share one local position, so switching which one is active
                // changes a dot's look in place.
                full.transform.parent =  theGroup.transform;
                full.transform.localPosition = new Vector3 (margin, 0, 0);

                empty.transform.parent =  theGroup.transform;
                empty.transform.localPosition = new Vector3 (margin, 0, 0);

                // With dotLength 5, group 2, dot 3 gives index 13. The Show and Hide methods use
                // this same formula to find the entry.
                int dotIndex = groupIndex * dotLength + i;
                dotFull[dotIndex] = full;
                dotEmpty[dotIndex] = empty;
            }
        }
    }

    public void SetGroupParent( GameObject parent, int groupIndex )
    {
        if( groupIndex < dotGroup.Length )
        {
            dotGroup[groupIndex].transform.parent = parent.transform;
            // Zeroing the local position puts the group origin on the parent, and the dots keep
            // their dotMargin offsets from it.
            dotGroup[groupIndex].transform.localPosition = Vector3.zero;
        }
    }

    public GameObject ShowDotFull( int groupIndex, int dotIndex )
    {
        int index = groupIndex * dotLength + dotIndex;
        // The check is on the flat index alone. With dotLength 5, the call (0, 5) reaches index 5,
        // which is the first dot of group 1.
        if( index < dotFull.Length )
        {
            dotFull[index].SetActive(true);
        }
        return null;
    }

    public GameObject ShowDotEmpty( int groupIndex, int dotIndex )
    {
        int index = groupIndex * dotLength + dotIndex;
        if( index < dotEmpty.Length )
        {
            dotEmpty[index].SetActive(true);
        }
        return null;
    }

    public GameObject HideDotFull( int groupIndex, int dotIndex )
    {
        int index = groupIndex * dotLength + dotIndex;
        if( index < dotFull.Length )
        {
            dotFull[index].SetActive(false);
        }
        return null;
    }

    public GameObject HideDotEmpty( int groupIndex, int dotIndex )
    {
        int index = groupIndex * dotLength + dotIndex;
        if( index < dotEmpty.Length )
        {
            dotEmpty[index].SetActive(false);
        }
        return null;
    }

    public GameObject GetDotFull()
    {
        // Returns the first full dot whose own active flag is off, scanning group by group.
        // activeSelf ignores whether a parent is inactive.
        for( int i = 0; i < dotFull.Length; ++i )
        {
            if( !dotFull[i].activeSelf )
            {
                return dotFull[i];
            }
        }

        // This really shouldn't happen - grab the first element anyway.
        return dotFull[0];
    }

    public GameObject GetDotEmpty()
    {
        for( int i = 0; i < dotEmpty.Length; ++i )
        {
            if( !dotEmpty[i].activeSelf )
            {
                return dotEmpty[i];
            }
        }

        // This really shouldn't happen - grab the first element anyway.
        return dotEmpty[0];
    }

    public void HideAll()
    {
        // These null checks let HideAll run before Init without throwing.
        if( dotFull != null )
        {
            for( int index = 0; index < dotFull.Length; index++ )
            {
                dotFull[index].SetActive(false);
            }
        }

        if( dotEmpty != null )
        {
            for( int index = 0; index < dotEmpty.Length; index++ )
            {
                dotEmpty[index].SetActive(false);
            }
        }
    }
}
