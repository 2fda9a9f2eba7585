using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handles Gameobject actions, like cloning, resources, instantiate
/// </summary>

public class ObjectUtils : MonoBehaviour {
	
	/// <summary>
	/// Copies the world position, rotation and scale into local values after parenting, so the
	/// child keeps the same numbers relative to the parent, not the same world placement. A null
	/// child is ignored; a null parent is not checked.
	/// </summary>
	public static void AttachObject(GameObject parent, GameObject child){
		if(child != null){
			Vector3 childPosition = child.transform.position;
			Vector3 childScale = child.transform.localScale;
			Quaternion childRotation = child.transform.rotation;
			
			child.transform.parent = parent.transform;
			child.transform.localPosition = childPosition;
			child.transform.localRotation = childRotation;
			child.transform.localScale = childScale;
		}
	}
	
	/// <summary>
	/// Search recursively (one level each time) on all child objects, returns object if found or null if not found.
	/// </summary>
	public static GameObject GetChildObject(GameObject parent, string childName){
		// The search includes inactive children and the parent itself, and returns the first name
		// match in hierarchy order.
		Transform[] children = parent.GetComponentsInChildren<Transform>(true);
		
		foreach(Transform child in children){
			if(child.gameObject.name == childName){
				return child.gameObject;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Shared static list returned to callers; the next call clears it, so copy it if it must be
	/// kept.
	/// </summary>
	static List<GameObject> m_ChildObjects = new List<GameObject>();
    
    /// <summary>
	/// Search recursively (one level each time) for all occurences on child objects, returns list of objects found which is empty if none is found..
    /// </summary>
    public static List<GameObject> GetChildObjects(GameObject parent, string childName) {
        m_ChildObjects.Clear();
        Transform[] children = parent.GetComponentsInChildren<Transform>(true);
		
		foreach(Transform child in children){
			if(child.gameObject.name == childName){
				m_ChildObjects.Add(child.gameObject);
			}
		}
        return m_ChildObjects;
    }
    
    /// <summary>
    /// Returns the first SysFontText found on the parent or any child, including inactive ones.
    /// </summary>
    public static SysFontText GetChildSysText(GameObject parent) {
        Transform[] children = parent.GetComponentsInChildren<Transform>(true);
		
		foreach(Transform child in children){
            SysFontText sysText = child.gameObject.GetComponent<SysFontText>();
			if(sysText != null) {
                
				return sysText;
			}
		}
        
        return null;
    }
}
