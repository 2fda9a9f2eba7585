/*
 * Gives lazy access to one component of type T. On first use it searches the scene, logs an error
 * if there are duplicates, and creates a hidden object if none exists.
 */
using UnityEngine;

public class MonoBehaviourSingleton<T> : MonoBehaviour where T : Component
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                T[] objects = FindObjectsOfType(typeof(T)) as T[];

                if (objects.Length > 0)
                {
                    // With several instances, the first one the search returns is used.
                    _instance = objects[0];
                }

                if (objects.Length > 1)
                {
                    Debug.LogError(string.Format("There is more than one {0} in the scene.", typeof(T).Name));
                }

                if (_instance == null)
                {
                    // The created object is hidden and not saved with the scene. The lookup runs
                    // again only if the cached instance becomes null, for example after it is
                    // destroyed.
                    _instance = new GameObject { hideFlags = HideFlags.HideAndDontSave }.AddComponent<T>();
                }
            }

            return _instance;
        }
    }
}
