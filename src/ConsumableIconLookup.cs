/*
 * Keeps two fixed-size pools of icon objects for one consumable type, one normal and one grey.
 * Init sizes the arrays, and slots are filled from outside by index. Free-index lists record which
 * slots can be handed out: Get takes the first free index, and Reset(icon) detaches, hides and
 * frees a slot again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsumableIconLookup : MonoBehaviour
{
	[SerializeField] EConsumableType consumableType;
	/// <summary>
	/// Number of slots that Reset walks. It must not exceed the length given to Init, or indexing
	/// the arrays throws.
	/// </summary>
	[SerializeField] int count;
	[SerializeField] GameObject prefabNormal;
	[SerializeField] GameObject prefabGrey;
	
	GameObject[] m_IconNormal;
	GameObject[] m_IconGrey;

	List<int> m_FreeIndexNormal;
	List<int> m_FreeIndexGrey;

	public EConsumableType ConsumableType  { get { return consumableType; } set { consumableType = value; } }
	public GameObject PrefabNormal { get { return prefabNormal; } }
	public GameObject PrefabGrey { get { return prefabGrey; } }
	public int IconCount { get { return count; } set { count = value; } }
	
	/// <summary>
	/// The arrays start empty, yet Reset still lists slots 0 to count−1 as free before any icon is
	/// set.
	/// </summary>
	public void Init(int length)
	{
		m_IconNormal = new GameObject[length];
		m_FreeIndexNormal = new List<int>();

		m_IconGrey = new GameObject[length];
		m_FreeIndexGrey = new List<int>();

		Reset();
	}

	public void Reset()
	{
		m_FreeIndexNormal.Clear();
		for(int i = 0; i < count; ++i)
		{
			// Null slots are still added to the free list, so Get can return null either for an
			// unfilled slot or when nothing is free.
			if(m_IconNormal[i] != null)
			{
				m_IconNormal[i].transform.parent = null;
				m_IconNormal[i].SetActive(false);
			}

			m_FreeIndexNormal.Add(i);
		}

		m_FreeIndexGrey.Clear();
		for(int i = 0; i < count; ++i)
		{
			if(m_IconGrey[i] != null)
			{
				m_IconGrey[i].transform.parent = null;
				m_IconGrey[i].SetActive(false);
			}

			m_FreeIndexGrey.Add(i);
		}
	}

	/// <summary>
	/// Returns true if the icon is in either pool, checking normal before grey at each index. The
	/// index is appended without checking whether it is already free.
	/// </summary>
	public bool Reset(GameObject icon)
	{
		// find which array it came from
		for(int i = 0; i < count; ++i)
		{
			// check normal icons
			if(m_IconNormal[i] != null && icon == m_IconNormal[i])
			{
				m_IconNormal[i].transform.parent = null;
				m_IconNormal[i].SetActive(false);
				
				m_FreeIndexNormal.Add(i);
				return true;
			}

			// check grey icons
			if(m_IconGrey[i] != null && icon == m_IconGrey[i])
			{
				m_IconGrey[i].transform.parent = null;
				m_IconGrey[i].SetActive(false);
				
				m_FreeIndexGrey.Add(i);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Hands out the oldest free slot without activating or parenting it. After Reset with count 3
	/// the list is [0,1,2]; a call returns slot 0, and returning that icon makes the list [1,2,0].
	/// </summary>
	public GameObject GetIconNormal()
	{
		if(m_FreeIndexNormal.Count == 0)
		{
			return null;
		}

		int index = m_FreeIndexNormal[0];
		m_FreeIndexNormal.RemoveAt(0);

		return m_IconNormal[index];
	}

	public GameObject GetIconGrey()
	{
		if(m_FreeIndexGrey.Count == 0)
		{
			return null;
		}

		int index = m_FreeIndexGrey[0];
		m_FreeIndexGrey.RemoveAt(0);

		return m_IconGrey[index];
	}

	/// <summary>
	/// Stores the icon only; it does not change the free list.
	/// </summary>
	public void SetIconNormal(int index, GameObject icon)
	{
		m_IconNormal[index] = icon;
	}

	public void SetIconGrey(int index, GameObject icon)
	{
		m_IconGrey[index] = icon;
	}
}
