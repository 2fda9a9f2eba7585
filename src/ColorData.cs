/*
 * Loads color sets called pockets from an XML text asset in Start and serves them to the rest of
 * the game. There are three groups. Game pockets are chosen by level and wrap around when the
 * level passes the pocket count. Credits pockets are read by direct index. Menu colors are drawn
 * at random without repeats until the pool runs out, and then the pool refills. Every list is
 * created in Start, so no getter can be used before Start runs. GetEffectColorTexture maps a level
 * to a pocket with the same wrap rule and then looks up a matching texture entry.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds color data that is loaded from an xml
/// </summary>
public class ColorData : MonoBehaviourSingletonPersistent<ColorData>
{	
    //==================================================================================================
	// EXPOSED VARIABLES
	//==================================================================================================	
    [SerializeField]
	private TextAsset 		m_XmlFile;
	
	/// <summary>
	/// GetEffectColorTexture searches these in array order, and the first entry whose IsLevel
	/// accepts the 1-based pocket number wins.
	/// </summary>
	[SerializeField]
	private TextureLevel[] effectColorTextures;
		
	//==================================================================================================
	// PRIVATE VARIABLES
	//==================================================================================================	
	private List<ColorPocket> m_GamePockets;
	/// <summary>
	/// Credits pockets are addressed only by 0-based index, with no wrapping.
	/// </summary>
	private List<ColorPocket> m_CreditsPockets;
    /// <summary>
    /// This is the pool of menu colors not yet drawn since the last reset. Between resets, this
    /// list and m_UsedMenuColors together hold every menu color.
    /// </summary>
    private List<Vector3> m_MenuColors;
	/// <summary>
	/// Menu colors already drawn. ResetMenuColors moves them back into the pool.
	/// </summary>
	private List<Vector3> m_UsedMenuColors;
	/// <summary>
	/// Holds the first ColorPocket found under any MenuPockets element, in document order.
	/// GetMenuColor(true) returns it without using it up.
	/// </summary>
	private Vector3 m_FirstMenuColor;
	
	//==================================================================================================
	// GETTER/SETTERS
	//==================================================================================================	
	public int GamePocketCount
	{
		// Throws before Start has created the list.
		get { return m_GamePockets.Count; }
	}
	
	public int CreditsPocketCount
	{
		get { return m_CreditsPockets.Count; }
	}

	//==================================================================================================
	// MONOBEHAVIOUR METHODS
	//==================================================================================================		
	private void Start()
	{
		m_GamePockets = new List<ColorPocket>();
		m_CreditsPockets = new List<ColorPocket>();
        m_MenuColors = new List<Vector3>();
		m_UsedMenuColors = new List<Vector3>();
		
		// read xml
		string xmlString = m_XmlFile.ToString();
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(xmlString);
		XmlNode docRoot = doc.DocumentElement;
		
		// This is an absolute path, so nothing is loaded unless the document's root element is
		// named ColorData.
		XmlNodeList root = docRoot.SelectNodes("/" + "ColorData");

		// The flag is declared outside every loop, so only the very first menu color in the whole
		// document is recorded, even when there are several MenuPockets elements.
		bool first = true;
		
		foreach(XmlNode node in root)
		{
			XmlNodeList nodes = node.ChildNodes;
			
			foreach(XmlNode item in nodes)
			{
				// Names are matched exactly and unknown elements are skipped. Repeated GamePockets
				// or CreditsPockets elements append to the same list in document order.
				if(item.Name == "GamePockets")
				{
					XmlNodeList pockets = item.ChildNodes;
					
					foreach(XmlNode pocket in pockets)
					{
						if(pocket.Name == "ColorPocket")
						{
							ColorPocket colorPocket = ReadPocketData(pocket);
							
							m_GamePockets.Add(colorPocket);
						}
					}
				}
				else if(item.Name == "CreditsPockets")
				{
					XmlNodeList pockets = item.ChildNodes;
					
					foreach(XmlNode pocket in pockets)
					{
						if(pocket.Name == "ColorPocket")
						{
							ColorPocket colorPocket = ReadPocketData(pocket);
							
							m_CreditsPockets.Add(colorPocket);
						}
					}
				}
                else if(item.Name == "MenuPockets")
                {
					XmlNodeList pockets = item.ChildNodes;
					
					foreach(XmlNode pocket in pockets)
					{
                        if(pocket.Name == "ColorPocket")
                        {
                            // Menu entries use only the Value attribute, unlike game and credits
                            // pockets, which go through ReadPocketData.
                            Vector3 col = ColorUtils.GetColorFromValue(pocket.Attributes["Value"].Value);

                            m_MenuColors.Add(col);

                            if(first)
                            {
                                m_FirstMenuColor = col;
                                first = false;
                            }
                        }
                    }
                }
			}
        }
        // With the used list still empty, this only shuffles the pool and puts the first menu
        // color at index 0. If the XML listed no menu colors, the pool ends up holding the default
        // zero vector as its single entry.
        ResetMenuColors();
	}
	
	//==================================================================================================
	// INTERFACE METHODS
	//==================================================================================================	
	public Vector3 GetColorGameBackground(int currentLevel)
	{
		// ondead camera does not finish the camera so we could get a value 0
		if(currentLevel < 1)
		{
			// Without this clamp, GetGamePocketIndex returns -1 for levels below 1, and the list
			// index below would throw.
			currentLevel = 1;
		}
		
		int pocketIndex = GetGamePocketIndex(currentLevel);
		
		return m_GamePockets[pocketIndex].background;
	}
	
	public Vector3 GetColorGameForeground(int currentLevel)
	{
		// ondead camera does not finish the camera so we could get a value 0
		if(currentLevel < 1)
		{
			currentLevel = 1;
		}
		
		int pocketIndex = GetGamePocketIndex(currentLevel);
		
		return m_GamePockets[pocketIndex].foreground;
	}
	
	public Vector3 GetColorGameStructure(int currentLevel)
	{
		// ondead camera does not finish the camera so we could get a value 0
		if(currentLevel < 1)
		{
			currentLevel = 1;
		}
		
		int pocketIndex = GetGamePocketIndex(currentLevel);
		
		return m_GamePockets[pocketIndex].structure;		
	}
	
	public Vector3 GetColorGameEffect(int currentLevel)
	{
		// The same clamp as the other level-based getters, so that level 0 or a negative level
		// maps to the first pocket.
		if(currentLevel < 1)
		{
			currentLevel = 1;
		}
		
		int pocketIndex = GetGamePocketIndex(currentLevel);
		
		return m_GamePockets[pocketIndex].effect;
	}
	
	public Vector3 GetColorGameBackgroundWithIndex(int index)
	{
		// The WithIndex variants take a 0-based index directly and skip the level wrap, so an
		// index at or beyond GamePocketCount throws.
		return m_GamePockets[index].background;	
	}
	
	public Vector3 GetColorGameForegroundWithIndex(int index)
	{
		return m_GamePockets[index].foreground;
	}
	
	public Vector3 GetColorGameStructureWithIndex(int index)
	{
		return m_GamePockets[index].structure;
	}
	
	public Vector3 GetColorGameEffectWithIndex(int index)
	{
		return m_GamePockets[index].effect;
	}	
	
	public Vector3 GetColorCreditsBackground(int index)
	{
		return m_CreditsPockets[index].background;
	}
	
	public Vector3 GetColorCreditsForeground(int index)
	{
		return m_CreditsPockets[index].foreground;
	}
	
	public Vector3 GetColorCreditsStructure(int index)
	{
		return m_CreditsPockets[index].structure;
	}

	public Vector3 GetColorCreditsEffect(int index)
	{
		return m_CreditsPockets[index].effect;
	}
	
	public Vector3 GetColorCreditsText1(int index)
	{
		// ReadPocketData leaves text1 and text2 unassigned when the pocket has no Text1 or Text2
		// attribute.
		return m_CreditsPockets[index].text1;
	}

	public Vector3 GetColorCreditsText2(int index)
	{
		return m_CreditsPockets[index].text2;
	}

    public Vector3 GetMenuColor(bool first)
	{
		if(first)
		{
            return m_FirstMenuColor;
		}

		// Random.Range with integers excludes the maximum, so every remaining color is equally
		// likely. Example: with pool [A,B,C], drawing B leaves [A,C] and used [B]. The third draw
		// empties the pool and triggers the refill.
		int random = UnityEngine.Random.Range(0, m_MenuColors.Count);
        Vector3 col = m_MenuColors[random];
        m_UsedMenuColors.Add(m_MenuColors[random]);
        m_MenuColors.RemoveAt(random);

		// Refilling as soon as the pool empties keeps it non-empty for the next call. This holds
		// because ResetMenuColors always leaves at least the first menu color in it.
		if(m_MenuColors.Count == 0)
		{
			// start over
			ResetMenuColors();
		}

        return col;
	}

	public void ResetMenuColors()
	{
		// move all used colors back into the lis so we dont get two back to back
		for(int i=0; i<m_UsedMenuColors.Count; ++i)
		{
			m_MenuColors.Add(m_UsedMenuColors[i]);
		}

		m_UsedMenuColors.Clear();

		// randomize the list
		ShuffleColors(m_MenuColors);

		// make sure the intro color is not all the way in the beggining
		for(int i=0; i<m_MenuColors.Count; ++i)
		{
			// Only one matching entry is removed, so the Insert below keeps the count unchanged.
			// Duplicate copies of the same color elsewhere in the list stay where they are.
			if(m_MenuColors[i] == m_FirstMenuColor)
			{
				m_MenuColors.RemoveAt(i);
				break;
			}
		}

		// add the intro color at position 0
		m_MenuColors.Insert(0, m_FirstMenuColor);
	}

	/// <summary>
	/// Shuffles the colors.
	/// </summary>
	/// <param name="list">List.</param>
	private void ShuffleColors(List<Vector3> list)
	{
		// This is a Fisher-Yates shuffle. Each slot swaps with a random slot from itself to the
		// end, since Random.Range(int, int) excludes the maximum. That gives every ordering an
		// equal chance.
		for(var i=0; i < list.Count; i++)
		{
			var temp = list[i];
			var randomIndex = UnityEngine.Random.Range(i, list.Count);
			list[i] = list[randomIndex];
			list[randomIndex] = temp;
		}
	}
	
	//==================================================================================================
	// PRIVATE METHODS
	//==================================================================================================		
	// parse ui data
	private ColorPocket ReadPocketData(XmlNode node)
	{
		ColorPocket pocket;		
		pocket = new ColorPocket();
		
		// The four base attributes are required; a missing one makes the indexer return null and
		// reading Value throws. Text1 and Text2 are optional.
		pocket.background = ColorUtils.GetColorFromValue(node.Attributes["Background"].Value);
		pocket.foreground = ColorUtils.GetColorFromValue(node.Attributes["Foreground"].Value);
		pocket.structure = ColorUtils.GetColorFromValue(node.Attributes["Structure"].Value);
		pocket.effect = ColorUtils.GetColorFromValue(node.Attributes["Effect"].Value);
		
		if(node.Attributes["Text1"] != null)
		{
			pocket.text1 = ColorUtils.GetColorFromValue(node.Attributes["Text1"].Value);
		}
		
		if(node.Attributes["Text2"] != null)
		{
			pocket.text2 = ColorUtils.GetColorFromValue(node.Attributes["Text2"].Value);
		}		
		
		return pocket;
	}
	
	public int GetGamePocketIndex(int level)
	{
		int counter = 0;
		
		// The counter walks up to the level and restarts at 1 after passing the pocket count, so
		// the result equals (level - 1) mod count. Example: with 4 pockets and level 6, the
		// counter runs 1,2,3,4,1,2, giving index 1. Level 0 skips the loop and returns -1. With no
		// pockets, the result is 0.
		for(int i=1; i<=level; i++)
		{
			counter += 1;
			
			if(counter > m_GamePockets.Count)
			{
				counter = 1;
			}
		}
		
		int index = counter-1;
		return index;
	}

	public Texture2D GetEffectColorTexture(int level)
	{
		int colorIndex = GetGamePocketIndex(level);
		// This converts to a 1-based pocket number for IsLevel. Example: with 4 pockets and level
		// 6, index 1 becomes colorLevel 2. No clamp is applied here, so level 0 gives colorLevel
		// 0, and null is returned when no texture entry matches.
		int colorLevel = colorIndex + 1;

		for(int i=0; i<effectColorTextures.Length; i++)
		{
			if(effectColorTextures[i].IsLevel(colorLevel))
			{
				return effectColorTextures[i].GetTexture();
			}
		}

		return null;
	}

}
