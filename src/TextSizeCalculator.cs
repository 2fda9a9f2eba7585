/*
 * Measures text without blocking: Calculate marks the singleton active and starts a coroutine that
 * scales a divider width by font-size ratio, waits 0.1 s, then reads the bounds of the text mesh's
 * grandparent into TextWidth and TextHeight and clears Active. Callers poll the static properties,
 * which all go through Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TextSizeCalculator : MonoBehaviourSingletonPersistent<TextSizeCalculator>
{
	[SerializeField] private GameObject 			fontParent;
	[SerializeField] private SysFontText			fontDivider;

	float m_TextWidth 		= 0.0f;
	float m_TextHeight 		= 0.0f;
	float m_DividerWidth	= 0.0f;

	bool m_Active			= false;
	bool m_DataCollected	= false;
	float m_OrigDividerWidth = 0;

	public static bool Active
	{
		get { return Instance.m_Active; }
	}

	public static bool DataCollected
	{
		get { return Instance.m_DataCollected; }
		set { Instance.m_DataCollected = value; }
	}

	public static float TextWidth
	{
		get { return Instance.m_TextWidth; }
	}

	public static float TextHeight 
	{
		get { return Instance.m_TextHeight; }
	}

	public static float DividerWidth
	{
		get { return Instance.m_DividerWidth; }
	}

	void Start () 
	{
		m_Active = false;
		m_DataCollected = true;
		// -1 means the divider width hasn't been measured; the first calculation measures
		// fontParent's bounds once and caches the result.
		this.m_OrigDividerWidth = -1;
	}

	public void Calculate (SysFontText textMesh)
	{
		m_Active = true;
		// The coroutine never sets DataCollected back to true; only the public setter raises it
		// again after Start.
		m_DataCollected = false;
		StartCoroutine(DoCalculation(textMesh));
	}

	IEnumerator DoCalculation(SysFontText textMesh)
	{
		int fontSize = fontDivider.FontSize;

		if (this.m_OrigDividerWidth == -1.0f) 
		{
			Bounds bounds = BoundsUtils.GetBounds (fontParent);
			this.m_OrigDividerWidth = bounds.size.x;
		}
		
		// Example: a divider measured at 20 units with fontDivider at size 10, and a text mesh at
		// size 15, gives 30.
		float dividerWidth = m_OrigDividerWidth * ((float)textMesh.FontSize / (float)fontSize);
		
		m_DividerWidth = dividerWidth;
		
		yield return new WaitForSeconds(0.1f);
		
		GameObject parentObject = textMesh.transform.parent.gameObject.transform.parent.gameObject;

		Bounds boundsParent = BoundsUtils.GetBounds(parentObject);
		m_TextWidth = boundsParent.size.x;
		m_TextHeight = boundsParent.size.y;
		
		m_Active = false;
	}
}
