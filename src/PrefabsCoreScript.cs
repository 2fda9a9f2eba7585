/*
 * Base class for pools of deactivated prefab clones. A pool is a List of Container structs, or a
 * list of such lists with one per prefab variant. GetItem activates and marks the first free
 * entry, ReturnItem deactivates and frees the entry that holds a given object, and ClearList
 * destroys everything. Subclasses override Initialize, check m_Initialize so their work happens
 * once, and build their pools with CreatePool.
 */
using UnityEngine;

public class PrefabsCoreScript : MonoBehaviour
{
    //################################################################################
    #region VARIABLES, CONSTANTS AND PROPERTIES
    //################################################################################

    protected bool m_Initialize = true;

    #endregion
    //################################################################################
    #region STRUCTURES
    //################################################################################

    protected struct Container
    {
        /// <summary>
        /// Container is a value type, so reading it from a List yields a copy. Every change to
        /// available has to be written back with list[id] = container, or it is lost.
        /// </summary>
        public GameObject item;
        public bool available;
    }

    #endregion
    //################################################################################
    #region INITIALIZE
    //################################################################################

    public virtual void Initialize()
    {
        // m_Initialize starts true. Subclasses test it at the top of Initialize and clear it at
        // the end, so their setup runs once.
        m_Initialize = false;
    }

    #endregion
    //################################################################################
    #region PRIVATE FUNCTIONS
    //################################################################################

    protected System.Collections.Generic.List<System.Collections.Generic.List<Container>> CreatePool(GameObject[] prefabs, int count)
    {
        if (prefabs == null)
        {
            return null;
        }

        System.Collections.Generic.List<System.Collections.Generic.List<Container>> parentContainers = new System.Collections.Generic.List<System.Collections.Generic.List<Container>>();
        // Capacity only reserves space. The list still starts empty and grows through Add below.
        parentContainers.Capacity = prefabs.Length;

        for (int a = 0; a < prefabs.Length; a++)
        {
            System.Collections.Generic.List<Container> containers = new System.Collections.Generic.List<Container>();
            // A null entry still adds an empty sub-list, so sub-list i always matches prefabs[i].
            // For prefabs [A, null, B] and count 3 the result is [[A,A,A],[],[B,B,B]].
            if (prefabs[a] != null)
            {
                for (int b = 0; b < count; b++)
                {
                    containers.Add(CreateContainer(prefabs[a]));
                }
            }
            parentContainers.Add(containers);
        }

        return parentContainers;
    }

    protected System.Collections.Generic.List<Container> CreatePool(GameObject prefab, int count)
    {
        System.Collections.Generic.List<Container> containers = new System.Collections.Generic.List<Container>();
        for (int a = 0; a < count; a++)
        {
            containers.Add(CreateContainer(prefab));
        }

        return containers;
    }

    protected Container CreateContainer(GameObject prefab)
    {
        Container container = new Container();
        container.item = (GameObject)Instantiate(prefab);
        // Clones start inactive and available, and GetItem activates them when it hands them out.
        container.item.SetActive(false);
        container.available = true;

        return container;
    }

    protected void ClearList(System.Collections.Generic.List<System.Collections.Generic.List<Container>> parentList)
    {
        if (parentList != null)
        {
            for (int i = 0; i < parentList.Count; i++)
            {
                System.Collections.Generic.List<Container> childList = parentList[i];
                ClearList(childList);
            }

            parentList.Clear();
            // This assignment only changes the local parameter, so the caller's field keeps the
            // now-empty list.
            parentList = null;
        }
    }
    protected void ClearList(System.Collections.Generic.List<Container> list)
    {
        if (list != null)
        {
            foreach (Container container in list)
            {
                ClearContainer(container);
            }

            list.Clear();
            list = null;
        }
    }

    protected void ClearContainer(Container container)
    {
        // Unity's bool conversion is false for null and for already-destroyed objects, so those
        // are skipped.
        if (container.item)
        {
            DestroyObject(container.item);
        }
    }

    protected GameObject GetItem(System.Collections.Generic.List<System.Collections.Generic.List<Container>> mainList, int index)
    {
        System.Collections.Generic.List<Container> list = mainList[index];      
        return GetItem(list);
    }

    protected GameObject GetItem(System.Collections.Generic.List<Container> list)
    {
        // id changes only when a free slot is found. The check below treats it as a hit only when
        // it lies inside the list; otherwise the pool is exhausted and null is returned.
        int id = 10000;

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].available)
            {
                id = i;
                break;
            }
        }

        if (id < list.Count)
        {
            Container container = list[id];
            container.available = false;

            GameObject itemGo = container.item;
            itemGo.SetActive(true);
            list[id] = container;

            return itemGo;
        }
        return null;
    }

    protected void ReturnItem(System.Collections.Generic.List<System.Collections.Generic.List<Container>> mainList, GameObject item)
    {
        for (int i = 0; i < mainList.Count; i++)
        {
            // The loop stops at the first sub-list that held the item, which lets callers return
            // an object without knowing its variant.
            bool result = ReturnItem(mainList[i], item);
            if (result)
            {
                break;
            }
        }
    }

    protected bool ReturnItem(System.Collections.Generic.List<Container> list, GameObject item)
    {
        int id = 10000;

        for (int i = 0; i < list.Count; i++)
        {
            // Only in-use entries are compared. Returning an object twice, or one from another
            // pool, finds no match and returns false without changing anything.
            if (!list[i].available)
            {
                if (list[i].item == item)
                {
                    id = i;
                    break;
                }
            }
        }

        if (id < list.Count)
        {
            Container container = list[id];
            container.available = true;
            container.item.SetActive(false);
            list[id] = container;

            return true;
        }
        return false;
    }

    protected void InitObstacleScript(System.Collections.Generic.List<Container> containers)
    {
        for (int i = 0; i < containers.Count; i++)
        {
            Container co = containers[i];
            GameObject go = co.item;
            // Every pooled object needs an ObstacleScript. Without one, GetComponent gives null
            // and the Init call throws.
            ObstacleScript obstacleScript = go.GetComponent<ObstacleScript>();
            obstacleScript.Init();

            co.item = go;
            containers[i] = co;
        }
    }

    #endregion
    //################################################################################
}
