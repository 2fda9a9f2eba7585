/*
 * Keeps an object pinned to a screen position relative to a camera, optionally under a parent.
 * Start measures world units per pixel, reparents, and starts OnResize, which polls every fixed
 * update and calls SetPosition on the first pass, on a forced update or when the screen size
 * changes. SetPosition turns the pixel and size-based offsets into m_TotalOffset and m_UnitOffset.
 * While active, Update hands these to the Transform ScreenPlacement extension each frame.
 */
using UnityEngine;
using System.Collections;

public class ScreenPlacement : MonoBehaviour {
    public bool centerPivot = true;
	public Camera sceneCamera;
	public GameObject parent;
	public ScreenPosition position;
	public Vector2 pixelOffset;
	public Vector2 offsetBySize;
	[SerializeField] private Vector2 offsetByUnits;
	[SerializeField] private bool disableAfterCycle;
	Vector2 m_TotalOffset;
    Vector2 m_UnitOffset;
	Vector2 m_LatestPixelOffset;
	float m_LastScreenWidth, m_LastScreenHeight;
	Vector2 m_SinglePixelSize;
	bool m_ForceUpdate;
	bool m_FirstTimeResize;
	bool m_Activated;
	
	public bool Active {
		set {
			m_Activated = value;
		}
	}
	
	public bool ForceUpdate {
		set {
			m_ForceUpdate = value;
		}
	}
	
	public void ResetOffset(){
		pixelOffset = m_LatestPixelOffset;
	}
	
	// Use this for initialization
	void Start () {
		
		if(sceneCamera == null){
			sceneCamera = GameObject.Find("CameraOrtho").GetComponent<Camera>();
		}
		
		if(parent != null){
			
			m_UnitOffset = new Vector2();
			m_SinglePixelSize = new Vector2();
			
			//Calculate 1 pixel width and height
			Vector3 point = sceneCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));
			// Treats the world x at the right screen edge as half the view width, e.g. x 5 on a
			// 1000-pixel-wide screen gives 0.01 units per pixel.
			float unitPerpixel = 2 * point.x / Screen.width;
            m_SinglePixelSize.x = unitPerpixel;
			
			point = sceneCamera.ScreenToWorldPoint(new Vector3(0, Screen.height, 0));
			unitPerpixel = 2 * point.y / Screen.height;
            m_SinglePixelSize.y = unitPerpixel;
			
			this.gameObject.transform.parent = parent.transform;
		}
		
		m_FirstTimeResize = true;
		
		m_Activated = true;
		
		// Starting the coroutine runs it up to its first yield, so SetPosition has already filled
		// the offsets before the Update call below places the object.
		StartCoroutine("OnResize");
		
		Update();
	}
	
	// Update is called once per frame
	void Update () {
		if(!m_Activated){
			return;
		}
		
		UpdatePosition();
		
		// With disableAfterCycle the object is placed once; setting Active to true allows one more
		// placement.
		if(disableAfterCycle){
			m_Activated = false;
		}
	}
	
	public void UpdatePosition(){
		if(parent != null){
			transform.ScreenPlacement(parent, position, m_UnitOffset, m_TotalOffset, offsetByUnits, m_SinglePixelSize, sceneCamera);
		} else {
			transform.ScreenPlacement(position, m_TotalOffset, offsetByUnits, sceneCamera);
		}
	}
    
    public void SetPosition(){
		m_ForceUpdate = false;
		m_FirstTimeResize = false;
		
		m_LastScreenWidth = Screen.width;
		m_LastScreenHeight = Screen.height;
		
		Bounds b = BoundsUtils.GetBounds(this.gameObject);
        
        Rect rect = BoundsUtils.BoundsToScreenRect(b, sceneCamera);
		
		m_TotalOffset = pixelOffset;
		
		// offsetBySize scales the object's on-screen size, e.g. 0.5 on a 200-pixel-wide rect adds
		// 100 pixels.
		m_TotalOffset.x += offsetBySize.x * rect.width;
		m_TotalOffset.y += offsetBySize.y * rect.height;
        
        if (parent != null) {
            // Divides by pixels per world unit, e.g. height 800 with orthographic size 5 gives 80
            // pixels per unit, so a 40-pixel offset becomes 0.5 units.
            m_UnitOffset.x = pixelOffset.x / ((Screen.height * sceneCamera.aspect) / (sceneCamera.orthographicSize * 2));
            m_UnitOffset.y = pixelOffset.y / (Screen.height / (sceneCamera.orthographicSize * 2));
			
			if(position == ScreenPosition.UpperLeft || position == ScreenPosition.UpperMiddle || position == ScreenPosition.UpperRight) {
				m_UnitOffset.y = -m_UnitOffset.y;
			}
        }

		if(centerPivot) {
			
			float scaleOffsetX = 0f;
			float scaleOffsetY = 0f;
			switch(position) {
			case ScreenPosition.Left:
			case ScreenPosition.MiddleLeft:
			case ScreenPosition.MiddleRight:
			case ScreenPosition.Right:
				scaleOffsetX = rect.width/2;
				break;
			case ScreenPosition.UpperMiddle:
			case ScreenPosition.LowerMiddle:
				scaleOffsetY = rect.height/2;
				break;
			case ScreenPosition.UpperLeft:
			case ScreenPosition.UpperRight:
			case ScreenPosition.LowerLeft:
			case ScreenPosition.LowerRight:
				scaleOffsetX = rect.width/2;
				scaleOffsetY = rect.height/2;
				break;
			}
			
			m_TotalOffset.x += scaleOffsetX;
			m_TotalOffset.y += scaleOffsetY;
		}
		
		m_LatestPixelOffset = pixelOffset;
	}
    
    IEnumerator OnResize(){
		while(true){
			if(m_FirstTimeResize || 
				m_ForceUpdate || 
				m_LastScreenWidth != Screen.width ||
				m_LastScreenHeight != Screen.height){
				
				SetPosition();
			}
			
			yield return new WaitForFixedUpdate();
		}
	}
}
