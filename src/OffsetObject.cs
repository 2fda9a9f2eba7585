/*
 * Moves and tilts a scene object every frame so it follows the tunnel bend produced by the shared
 * WorldOffset component. The bend is scaled by how far the object sits between its start depth and
 * its current depth. Init caches the transform and finds WorldOffset, and it must come before
 * Activate and LateUpdate. Activate captures the current maximum offsets. LateUpdate then rebuilds
 * the x and y position from the stored normal positions plus the computed offset, and replaces the
 * rotation. This class never assigns m_StartPosZ, m_NormalPosX or m_NormalPosY, so they stay at
 * zero unless something else sets them.
 */
using UnityEngine;

public class OffsetObject : MonoBehaviour
{
    [SerializeField]
    private bool disableOffset = false;

	protected float m_MaxOffsetX;
    protected float m_MaxOffsetY;
    protected float m_StartPosZ;
    protected float m_NormalPosX;
    protected float m_NormalPosY;
    protected float m_RotationX;
    protected float m_RotationY;
    protected Vector3 m_PreviousLocalPos;
    protected Transform m_MyTransform;
    protected Vector3 m_TempVector;

	private WorldOffset m_WorldOffset;

    //==================================================================================================
    // MONOBEHAVIOQUR METHODS
    //==================================================================================================
    public virtual void Init() 
    {
        m_TempVector = new Vector3();
        m_MyTransform = gameObject.transform;

		// The lookup is by scene object name. If no object is named WorldOffset, or that object
		// lacks the component, this line throws.
		m_WorldOffset = GameObject.Find("WorldOffset").GetComponent<WorldOffset>();
    }
    
    //==================================================================================================
    // PUBLIC METHODS
    //==================================================================================================
    public virtual void Activate()
    {
		// The offsets are captured once per Activate, so later changes in WorldOffset have no
		// effect on this object until it is activated again.
		m_MaxOffsetX = m_WorldOffset.OffsetX;
        m_MaxOffsetY = m_WorldOffset.OffsetY;
        m_RotationX = 0;
        m_RotationY = 0;
    }
   
    //==================================================================================================
    // ANCESTOR METHODS
    //==================================================================================================
    protected virtual bool Update() { return true; }

    protected virtual void LateUpdate()
    {
        if(disableOffset)
            return;
        
        // move due to player offset
        float offsetX = m_WorldOffset.GetOffset(m_StartPosZ, m_MyTransform.localPosition.z, m_MaxOffsetX);
        float offsetY = m_WorldOffset.GetOffset(m_StartPosZ, m_MyTransform.localPosition.z, m_MaxOffsetY);
        // The world position is copied first so that z is kept. Only x and y are overwritten,
        // while the depth fraction comes from localPosition.z.
        m_TempVector = m_MyTransform.position;
        m_TempVector.x = m_NormalPosX + offsetX;
        m_TempVector.y = m_NormalPosY + offsetY;
        m_MyTransform.position = m_TempVector;

        // rotate obect if needed
        m_RotationX = m_WorldOffset.GetAngleX(m_StartPosZ, m_MyTransform.localPosition.z, m_MaxOffsetY);
        m_RotationY = m_WorldOffset.GetAngleY(m_StartPosZ, m_MyTransform.localPosition.z, m_MaxOffsetX);
        m_RotationX = -m_RotationX;
        Quaternion rot = Quaternion.Euler(m_RotationX, m_RotationY, 0);
        m_MyTransform.rotation = rot;
    }
}
