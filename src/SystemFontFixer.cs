using UnityEngine;

/// <summary>
/// Adjusts the SysFontText font size in certain screen resolutions.
/// </summary>
public class SystemFontFixer : MonoBehaviour {
    
    Vector3 m_ParentPos;
    public Vector3 ParentPos {
        get {
            return m_ParentPos;
        }
    }
	
	// Use this for initialization
	void Start () {
        // Needs a parent transform; throws if the object is a root.
        m_ParentPos = gameObject.transform.parent.gameObject.transform.position;
		
		SysFontText sysFont = gameObject.GetComponent<SysFontText>();
		if(sysFont != null){
			float val = 0;
			
			// Only a positive scaled value changes the size, rounded half away from zero, e.g. 2.5
			// adds 3.
			val = GameSettings.DEFAULT_ANDROID_FONT * GameSettings.AndroidScale;
			
			if(val > 0){
				sysFont.FontSize += (int)System.Math.Round(val, System.MidpointRounding.AwayFromZero);
			}
		}
	}
}
