/*
 * Keeps the first instance that wakes and carries it across scene loads. Any later copy destroys
 * its whole GameObject.
 */
using UnityEngine;

public class MonoBehaviourSingletonPersistent<T> : MonoBehaviour where T : Component 
{
    public static T Instance { get; private set; }

    public virtual void Awake() 
    {
        if (Instance == null) 
        {
            Instance = this as T;
            DontDestroyOnLoad(this);
        } 
        else 
        {
            // Destroys the entire GameObject, so other components on a duplicate are removed with
            // it.
            Destroy(gameObject);
        }
    }
}
