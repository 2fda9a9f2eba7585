/*
 * Spins the object about the world Z axis at speed degrees per second, in one direction or the
 * reverse. The direction can be set through InverseRotation or picked at random by SetRotationDir.
 * Rotation halts while the game is paused.
 */
using UnityEngine;

/// <summary>
/// Handles rotation direction and speed of some casual items.
/// </summary>
public class RotationScript : MonoBehaviour {
	
	[SerializeField] private float speed;
	
	Transform m_MyTransfom;
    
    bool m_InverseRotation = false;
    public bool InverseRotation {
        get {
            return m_InverseRotation;
        }
        set {
            m_InverseRotation = value;
        }
    }
	
	// Use this for initialization
	void Start () {
		m_MyTransfom = this.gameObject.transform;
	}
	
	// Update is called once per frame
	void Update () {
        if (!CanUpdate()) {
            return;
        }
		
		if(m_InverseRotation) {
			m_MyTransfom.Rotate(Vector3.forward, -Time.deltaTime * speed, Space.World);
		} else {
			m_MyTransfom.Rotate(Vector3.forward, Time.deltaTime * speed, Space.World);
		}
	}
    
    public void SetRotationDir() {
        // Random.Range with int bounds excludes the maximum, so it returns 1 or 2 with equal odds.
        if(Random.Range(1, 3) == 1) {
            m_InverseRotation = false;
        } else {
            m_InverseRotation = true;
        }
    }
    
    private bool CanUpdate() {
        if (Game.Paused) {
            return false;
        }
        
        return true;
    }
}
