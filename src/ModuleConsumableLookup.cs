/*
 * Keeps a pool of consumable icon instances: each cache slot holds one instance per consumable
 * type index. Init sizes the arrays, then SetConsumableType and SetIcon fill each index. Lookups
 * map a type to its first matching index and then show or hide that slot's instance.
 */
using UnityEngine;

public class ModuleConsumableLookup : MonoBehaviour {
	
	[SerializeField]
	private int cacheCount;
	[SerializeField]
	private EConsumableType[] consumableTypes;
	[SerializeField]
	private GameObject[] icons;
	
	private GameObject[][] m_Icons;
	
	public void Init( int cacheCount, int length ) {
		consumableTypes = new EConsumableType[length];
		icons = new GameObject[length];
		// The cacheCount parameter sets the number of slots, and length sets the number of types
		// per slot.
		m_Icons = new GameObject[cacheCount][];
		
		for( int i = 0; i < m_Icons.Length; ++i ) {
			m_Icons[i] = new GameObject[length];
		}
	}
	
	public int CacheCount {
		get { return cacheCount; }
	}
	
	public int IconCount {
		get { return icons.Length; }
	}
	
	public EConsumableType GetConsumableType( int index ) {
		return consumableTypes[index];
	}
	
	public void SetConsumableType( EConsumableType type, int index ) {
		consumableTypes[index] = type;
	}
	
	public GameObject GetIcon( int index ) {
		return icons[index];
	}
	
	public void SetIcon( GameObject iconPrefab, int index ) {
		for( int i = 0; i < m_Icons.Length; ++i ) {
			// Each slot gets its own copy of the prefab at this index.
			GameObject icon =  Instantiate( iconPrefab ) as GameObject;
			m_Icons[i][index] = icon;
		}
	}
	
	public GameObject GetIcon( EConsumableType type, int cacheIndex ) {
		// The value 1000 marks a type that was not found. A missing type makes GetIcon return null
		// and makes HideIcon do nothing.
		int index = 1000;
		
		for( int i = 0; i < consumableTypes.Length; ++i ) {
			if( consumableTypes[i] == type ) {
				index = i;
				break;
			}
		}
		
		if( index != 1000 ) {
			m_Icons[cacheIndex][index].SetActive( true );
			return m_Icons[cacheIndex][index];
		}
		
		return null;
	}
	
	public void HideIcon( EConsumableType type, int cacheIndex ) {
		int index = 1000;
		
		for( int i = 0; i < consumableTypes.Length; ++i ) {
			if( consumableTypes[i] == type ) {
				index = i;
				break;
			}
		}
		
		if( index != 1000 ) {
			// Detaching the icon before hiding it lets it be placed somewhere else later.
			m_Icons[cacheIndex][index].transform.parent = null;
			m_Icons[cacheIndex][index].SetActive( false );
		}
	}
	
	public void HideAllIcons() {
		for( int i = 0; i < m_Icons.Length; ++i ) {
			for( int j = 0; j < m_Icons[i].Length; ++j ) {
				m_Icons[i][j].transform.parent = null;
				m_Icons[i][j].SetActive( false );
			}
		}
	}
	
	public void HideAllIcons( int cacheIndex ) {
		for( int i = 0; i < m_Icons[cacheIndex].Length; ++i ) {
			m_Icons[cacheIndex][i].transform.parent = null;
			m_Icons[cacheIndex][i].SetActive( false );
		}
	}
}
