/*
 * Keeps a fixed pool of floating labels, each a parent object holding a system-font text and
 * optional orb and cube sprites, created once by Init and parked on the hidden layer. ShowText
 * starts a coroutine that places a free slot over a target object, waits while IconUtils reports
 * activity, then moves the slot to the HUD layer and marks it active. Each unpaused frame, every
 * active slot glides from its start point toward its goal and fades from alpha 1 to 0 over
 * floatTime, then is hidden and freed. Init must run before ShowText or Hide, and only one label
 * can be in preparation at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FloatingText : MonoBehaviour {
	[SerializeField] private bool menuScene;
	[SerializeField] private Camera hudCamera;
	[SerializeField] private Camera sceneCamera;
	
	[SerializeField] private int cacheMax;
	[SerializeField] private float floatTime;
	[SerializeField] private float floatDistanceY;
	[SerializeField] private float floatPosZ;
	
	[SerializeField] private GameObject parentPrefab;
	[SerializeField] private tk2dTextMesh textPrefab;
	[SerializeField] private GameObject textSysPrefab;
	[SerializeField] private tk2dSprite orbPrefab;
	[SerializeField] private tk2dSprite cubePrefab;
	
	[SerializeField] private EFloatDirection direction;
	
	/// <summary>
	/// The arrays below are parallel, indexed by pool slot, and each has cacheMax entries; the orb
	/// and cube arrays stay null when their prefab is unassigned.
	/// </summary>
	private GameObject[] m_CacheParent;
	private bool[] m_Active;
	private tk2dTextMesh[] m_CacheText;
	private SysFontText[] m_CacheSysText;
	private tk2dSprite[] m_CacheOrb;
	private tk2dSprite[] m_CacheCube;
	private Vector3[] m_StartVector;
	private Vector3[] m_GoalVector;
	
	private Vector3 m_StartAlpha;
	private Vector3 m_EndAlpha;
	/// <summary>
	/// Scratch vector shared by PrepareText and UpdateText, so PrepareText copies it into the slot
	/// arrays before it yields.
	/// </summary>
	private Vector3 m_TempVector;
	private float[] m_FloatTimer;
	
	/// <summary>
	/// True while a PrepareText coroutine is running; any ShowText call made during that time is
	/// dropped rather than queued.
	/// </summary>
	private bool m_Preparing = false;
	public bool Preparing { get { return m_Preparing; } }
	
	public void Init() {
		m_CacheSysText = new SysFontText[cacheMax];
		m_CacheParent = new GameObject[cacheMax];
		m_Active = new bool[cacheMax];
		
		if (orbPrefab != null) {
			m_CacheOrb = new tk2dSprite[cacheMax];
		}
		
		if (cubePrefab != null) {
			m_CacheCube = new tk2dSprite[cacheMax];
		}
		
		m_StartVector = new Vector3[cacheMax];
		m_GoalVector = new Vector3[cacheMax];
		m_StartAlpha = Vector3.one;
		m_EndAlpha = Vector3.zero;
		m_TempVector = Vector3.zero;
		m_FloatTimer = new float[cacheMax];
		
		for (int i = 0; i < cacheMax; ++i) {
			var parentObj = (GameObject)Instantiate(parentPrefab);
			parentObj.name = "FloaterParent_" + i;
			m_CacheParent[i] = parentObj;
			m_Active[i] = false;

			// Text
			var textObj = (GameObject)Instantiate(textSysPrefab.gameObject);
			textObj.name = "FloatingText_" + i;
			textObj.transform.parent = parentObj.transform;
			textObj.transform.localPosition = Vector3.zero;			
			SysFontText sysFontText = ObjectUtils.GetChildSysText(textObj);
			m_CacheSysText[i] = sysFontText;
			

			// Orb
			if (orbPrefab != null) {
				var orbObj = (GameObject)Instantiate(orbPrefab.gameObject);
				orbObj.name = "FloatingOrb_" + i;
				orbObj.transform.parent = parentObj.transform;
				orbObj.transform.localPosition = Vector3.zero;			
				var sprite = orbObj.GetComponent<tk2dSprite>();
				m_CacheOrb[i] = sprite;
			}
			
			// Cube
			if (cubePrefab != null) {
				var cubeObj = (GameObject)Instantiate(cubePrefab.gameObject);
				cubeObj.name = "FloatingCube_" + i;
				cubeObj.transform.parent = parentObj.transform;
				cubeObj.transform.localPosition = Vector3.zero;			
				var sprite = cubeObj.GetComponent<tk2dSprite>();
				m_CacheCube[i] = sprite;
			}
			
			
			m_StartVector[i] = Vector3.zero;
			m_GoalVector[i] = Vector3.zero;
			
			// New slots start hidden so nothing renders until PrepareText assigns them.
			LayerUtils.SetLayerRecursively(m_CacheParent[i], LayerUtils.LAYER_NAME_HIDDEN);
		}
		
		m_Preparing = false;
	}
	
	private void Update() {
		// With no Game instance the labels still animate; only an existing, paused game freezes
		// them.
		if (Game.Instance != null && Game.Paused) {
			return;
		}
		
		UpdateText();
	}
	
	public void Hide() {
		// Only the layers change; the m_Active flags stay set, so hidden slots keep their timers
		// running and are freed once they reach floatTime.
		for (int i = 0; i < m_CacheParent.Length; ++i) {
			LayerUtils.SetLayerRecursively(m_CacheParent[i], LayerUtils.LAYER_NAME_HIDDEN);
		}
	}
	
	public void ShowText(string text, GameObject parentObject) {
		ShowText(text, parentObject, false, false);
	}	
	
	public void ShowText(string text, GameObject parentObject, bool includeOrb, bool includeCube = false) {
		if (m_Preparing) {
			return;
		}
		
		m_Preparing = true;
		StartCoroutine(PrepareText(text, parentObject, includeOrb, includeCube));
	}
		
	private IEnumerator PrepareText(string text, GameObject parentObject, bool includeOrb, bool includeCube) {		
		// Menu labels sit half a unit above the target in world space; otherwise the target's
		// screen position under the scene camera is mapped into HUD-camera world space.
		if (menuScene) {
			m_TempVector = parentObject.transform.position;
			m_TempVector += Vector3.up * 0.5f;
		} else {
			m_TempVector = sceneCamera.WorldToScreenPoint(parentObject.transform.position);
			m_TempVector = hudCamera.ScreenToWorldPoint(m_TempVector);
		}
		
		m_TempVector.z = floatPosZ;

		// Takes the first inactive slot, and if every slot is active, index stays 0 and slot 0 is
		// overwritten.
		int index = 0;
		for (int i = 0; i < m_Active.Length; ++i) {
			if (!m_Active[i]) {
				index = i;
				break;
			}
		}
		
		m_CacheParent[index].transform.position = m_TempVector;
		m_CacheSysText[index].Text = text;
		m_StartVector[index] = m_TempVector;
		
		
		switch (direction) {
		case EFloatDirection.Up:
			m_GoalVector[index] = m_TempVector + (Vector3.up * floatDistanceY);
			break;
			
		case EFloatDirection.Down:
			m_GoalVector[index] = m_TempVector + (Vector3.down * floatDistanceY);
			break;
		}
		
		if (includeOrb && m_CacheOrb != null) {
			MonoBehaviourSingletonPersistent<IconUtils>.Instance.SetTextWithIcon(null, m_CacheSysText[index], m_CacheOrb[index].gameObject, TextAlign.ScreenCenter, false, IconUtils.EDivider.Half);
		} else if (includeCube && m_CacheCube != null) {
			MonoBehaviourSingletonPersistent<IconUtils>.Instance.SetTextWithIcon(null, m_CacheSysText[index], m_CacheCube[index].gameObject, TextAlign.ScreenCenter, false, IconUtils.EDivider.Half);
		}
		
		while (IconUtils.IsActive) {
			yield return new WaitForFixedUpdate();
		}

		// Puts the whole tree on the HUD layer, then returns the parent and both sprites to
		// hidden, so only the text and the one requested icon end up visible.
		LayerUtils.SetLayerRecursively(m_CacheParent[index], LayerUtils.LAYER_NAME_HUD);
		m_CacheParent[index].layer = LayerUtils.LAYER_ID_HIDDEN;
		if (m_CacheOrb != null) {
			m_CacheOrb[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		}
		if (m_CacheCube != null) {
			m_CacheCube[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		}
		
		if (includeOrb && m_CacheOrb != null) {
			m_CacheOrb[index].gameObject.layer = LayerUtils.LAYER_ID_HUD;
		} else if (includeCube && m_CacheCube != null) {
			m_CacheCube[index].gameObject.layer = LayerUtils.LAYER_ID_HUD;
		}

		// The slot is marked active only after this point, so UpdateText never moves a label that
		// is still waiting on IconUtils.
		m_FloatTimer[index] = 0f;
		SetAlpha(index, 1f);
		m_Active[index] = true;
		m_Preparing = false;
	}
	
	private void UpdateText() {
		if (m_CacheParent == null) {
			return;
		}
		
		for (int i = 0; i < m_Active.Length; ++i) {
			if (m_Active[i]) {

				// Exact equality works because the clamp below pins the timer to floatTime; e.g.
				// with floatTime 1 and frames of 0.4 s, the timer goes 0.4, 0.8, then 1.2 clamped
				// to 1 (label at its goal, alpha 0), and the slot is hidden on the following
				// frame.
				if (m_FloatTimer[i] == floatTime) {
					m_Active[i] = false;
					LayerUtils.SetLayerRecursively(m_CacheParent[i], LayerUtils.LAYER_NAME_HIDDEN);
				}
				else {					
					m_FloatTimer[i] += Time.deltaTime;
					
					if (m_FloatTimer[i] > floatTime) {
						m_FloatTimer[i] = floatTime;
					}
					
					m_TempVector = Vector3.Lerp(m_StartVector[i], m_GoalVector[i], m_FloatTimer[i] / floatTime);
					m_CacheParent[i].gameObject.transform.position = m_TempVector;
					
					// Lerping from one to zero makes the x component equal 1 minus the elapsed
					// fraction, which is used as the alpha.
					m_TempVector = Vector3.Lerp(m_StartAlpha, m_EndAlpha, m_FloatTimer[i] / floatTime);
					float alpha = m_TempVector.x;
					SetAlpha(i, alpha);
				}
			}
		}
	}
		
	/// <summary>
	/// Also fades the sprite of whichever icon is not shown, which is harmless because that sprite
	/// sits on the hidden layer.
	/// </summary>
	private void SetAlpha(int index, float alpha) {
		Color color = m_CacheSysText[index].FontColor;
		color.a = alpha;
		m_CacheSysText[index].FontColor = color;

		if (m_CacheOrb != null) {
			color = m_CacheOrb[index].color;
			color.a = alpha;
			m_CacheOrb[index].color = color;
		}
		
		if (m_CacheCube != null) {
			color = m_CacheCube[index].color;
			color.a = alpha;
			m_CacheCube[index].color = color;
		}
	}
}
