/*
 * Shows a ship's perk panel: dodge in slot 0, the current weapon in slot 1, and consumable perks
 * with a max level above zero in a run of later slots. Show fills the slots, starts a grow
 * animation and starts the UpdateActiveGlow coroutine; Update then drives the scale animation
 * through EState and each slot's glow cycle through EGlowState. Hide stops the coroutine, detaches
 * the icons and starts a shrink. Icon clicks go through OnUpgrade to Upgrade, which opens the
 * upgrade popup; if the player can't afford it, the slot index is kept so CheckForcedBuy can later
 * jump to buy confirmation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShipPerks : MonoBehaviour
{
	[SerializeField] private PopupManager				popUpManager			= null;
	[SerializeField] private Vector3					iconScale				= new Vector3();
	[SerializeField] private GameObject					orbCounter				= null;
	[SerializeField] private GameObject					cubeCounter				= null;
	
	/// <summary>
	/// Pool of icons found by slot type, and also by weapon type for weapons; Show reparents the
	/// matching ones under perkIcon slots and Hide detaches all of them.
	/// </summary>
	[SerializeField] private PerkIconLookup[]			perkLookup				= null;
	/// <summary>
	/// perkPack, perkIcon, perkSysName, perkSysLevel and both glow arrays all share one slot index:
	/// 0 is dodge, 1 is weapon, and the rest are consumables.
	/// </summary>
	[SerializeField] private GameObject[]				perkPack				= null;
	[SerializeField] private GameObject[]				perkIcon				= null;
	[SerializeField] private tk2dTextMesh[]				perkName				= null;
	[SerializeField] private tk2dTextMesh[]				perkLevel				= null;
	[SerializeField] private SysFontText[]				perkSysName				= null;
	[SerializeField] private SysFontText[]				perkSysLevel			= null;
	[SerializeField] private GameObject[]				whiteStripes			= null;

	/// <summary>
	/// glowEffect1 and glowEffect2 are paired per slot; Start indexes both by glowEffect1's length
	/// and sizes m_GlowState from it.
	/// </summary>
	[SerializeField] private ParticleSystem[]			glowEffect1				= null;
	[SerializeField] private ParticleSystem[]			glowEffect2				= null;
	[SerializeField] private float						glow1PosZ				= 0.0f;
	[SerializeField] private float						glow2PosZ				= 0.0f;
	/// <summary>
	/// Bounds for Random.Range when picking the pause before a slot's next glow burst.
	/// </summary>
	[SerializeField] private float						glowDelayMin			= 0;
	[SerializeField] private float						glowDelayMax			= 0;

	private SharedAssets								m_SharedAssets			= null;

	private Vector3										m_ScaleStart				= new Vector3();
	private Vector3										m_ScaleGoal					= new Vector3();
	private Vector3										m_ScaleCurrent				= new Vector3();
	/// <summary>
	/// m_ScaleTimer1 tracks real elapsed time, while m_ScaleTimer2 is the eased progress that
	/// UpdateScale feeds into the lerp.
	/// </summary>
	private float										m_ScaleTimer1				= 0.0f;
	private float										m_ScaleTimer2				= 0.0f;

	/// <summary>
	/// Slots whose pack UpdateScale scales; m_ActivePerks holds their slot types in the same order
	/// for UpdateActiveGlow.
	/// </summary>
	private List<int>									m_ActiveIndexes				= null;
	private List<EShipSlot>								m_ActivePerks				= null;

	private ShipHull									m_Ship						= null;
	private EState										m_State						= EState.Hidden;
	private EGlowState[]								m_GlowState					= null;
	private float[]										m_GlowDelay					= null;
	private int											m_ConsumablePerks			= 0;

	/// <summary>
	/// -1 means no pending forced buy; Upgrade sets it when the player can't afford the upgrade.
	/// </summary>
	private int											m_ForcedBuyIndex			= -1;

	void Start ()
	{
		// The tk2d text meshes stay off, because names and levels are written to the SysFontText
		// arrays; perkLevel is indexed by perkName's length.
		for(int i = 0; i < perkName.Length; i ++)
		{
			perkName[i].gameObject.SetActive(false);
			perkLevel[i].gameObject.SetActive(false);
		}

		m_SharedAssets = GameObject.Find("SharedAssets").GetComponent<SharedAssets>();

		m_ScaleCurrent	= Vector3.zero;

		m_ActiveIndexes = new List<int>();
		m_ActivePerks = new List<EShipSlot>();

		m_GlowState		= new EGlowState[glowEffect1.Length];
		m_GlowDelay		= new float[glowEffect1.Length];

		for(int i = 0; i < m_GlowState.Length; i ++)
		{
			m_GlowState[i] = EGlowState.Hidden;
		}

		for(int i = 0; i < glowEffect1.Length; i ++)
		{
			glowEffect1[i].transform.localPosition = Vector3.zero;
			glowEffect1[i].transform.localPosition += glow1PosZ * Vector3.forward;

			glowEffect2[i].transform.localPosition = Vector3.zero;
			glowEffect2[i].transform.localPosition += glow2PosZ * Vector3.forward;
		}
		
		m_State = EState.Hidden;
		
		m_ForcedBuyIndex = -1;

		m_State = EState.Hidden;
		// m_State is already Hidden, so Hide only zeroes scales and glows and starts no shrink.
		Hide();
	}

	void Update ()
	{
		UpdateScale();
		UpdateGlowState();
	}

	public void Hide()
	{
		Hide(false);
	}
	
	public void Hide(bool instant)
	{
		// Stopping by name works only because Show starts this coroutine with the same string.
		StopCoroutine("UpdateActiveGlow");

		int i = 0;

		for(i = 0; i < perkLookup.Length; i ++)
		{
			// Unparents every pooled icon, so the next Show attaches only the ones that fit the
			// new ship.
			perkLookup[i].Icon.transform.parent = null;
			perkLookup[i].Icon.transform.localScale = Vector3.zero;
		}

		for(i = 0; i < perkPack.Length; i ++)
		{
			perkPack[i].transform.localScale = Vector3.zero;
		}

		orbCounter.transform.localScale = Vector3.zero;
		cubeCounter.transform.localScale = Vector3.zero;

		// The shrink runs only from a non-hidden state and starts at the current scale; with
		// instant, both timers begin at the end, so the next UpdateScale completes it at once.
		if(m_State != EState.Hidden)
		{
			m_ScaleStart = m_ScaleCurrent;
			m_ScaleGoal = Vector3.zero;
			m_ScaleTimer1 = 0.0f;
			m_ScaleTimer2 = 0.0f;

			if(instant == true)
			{
				m_ScaleTimer1 = Tuner.MenuTransitionTime;
				m_ScaleTimer2 = Tuner.MenuTransitionTime;
			}
			
			m_State = EState.Hide;
		}

		for(i = 0; i < whiteStripes.Length; i ++)
		{
			LayerUtils.SetLayerRecursively(whiteStripes[i], LayerUtils.LAYER_NAME_HIDDEN);
		}

		for(i = 0; i < glowEffect1.Length; i ++)
		{
			glowEffect1[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
			glowEffect2[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		}
		
		for(i = 0; i < m_GlowState.Length; i ++)
		{
			m_GlowState[i] = EGlowState.Hidden;
		}
	}

	public void Show(ShipHull ship)
	{
		Show(ship, false);
	}
	
	public void Show(ShipHull ship, bool instant)
	{
		// Resets icons, scales and glows first; the Hide state it may set is replaced by Appear
		// below.
		Hide(instant);
		
		m_Ship = ship;
		m_ActiveIndexes.Clear();
		m_ActivePerks.Clear();

		Dictionary<EShipSlot, int> dictionary = ship.SlotLevelMax;
		
		// Only the first Dodge entry is placed; if there is none, slot 0 still gets its text but
		// isn't added to the active lists.
		for(int i = 0; i < perkLookup.Length; i ++)
		{
			if(perkLookup[i].SlotType == EShipSlot.Dodge)
			{
				GameObject icon = perkLookup[i].Icon;
				icon.transform.parent = perkIcon[0].transform;
				icon.transform.localPosition = Vector3.zero;
				icon.transform.localScale = iconScale;
				icon.SetActive(true);
				
				perkPack[0].transform.localScale = Vector3.zero;
				perkPack[0].SetActive(true);
				
				m_ActiveIndexes.Add(0);
				m_ActivePerks.Add(EShipSlot.Dodge);
				
				break;
			}
		}
		
		int currentLevel = ship.GetSlotLevel(EShipSlot.Dodge);
		int maxLevel = ship.GetSlotLevelMax(EShipSlot.Dodge);
		
		perkSysName[0].Text = TextData.GetPerkName(EShipSlot.Dodge);
		perkSysLevel[0].Text = currentLevel.ToString() + "/" + maxLevel.ToString();

		EWeaponType weaponType = ship.WeaponType;

		for(int i = 0; i < perkLookup.Length; i ++)
		{
			if(perkLookup[i].SlotType == EShipSlot.Weapon && perkLookup[i].WeaponType == weaponType)
			{
				GameObject icon = perkLookup[i].Icon;
				icon.transform.parent = perkIcon[1].transform;
				icon.transform.localPosition = Vector3.zero;
				icon.transform.localScale = iconScale;
				icon.SetActive(true);
				
				perkPack[1].transform.localScale = Vector3.zero;
				perkPack[1].SetActive(true);
				
				m_ActiveIndexes.Add(1);
				m_ActivePerks.Add(EShipSlot.Weapon);
				
				break;
			}
		}
		
		currentLevel = ship.GetWeaponLevel(weaponType);
		maxLevel = ship.GetSlotLevelMax(EShipSlot.Weapon);
		
		perkSysName[1].Text = TextData.GetPerkName(weaponType);
		perkSysLevel[1].Text = currentLevel.ToString() + "/" + maxLevel.ToString();
		
		m_ConsumablePerks = 0;

		// Counts the consumable perks: every entry other than Bomb, Weapon and Dodge whose max
		// level is above zero.
		foreach(KeyValuePair<EShipSlot, int> kvp in dictionary)
		{
			if(kvp.Key != EShipSlot.Bomb && kvp.Key != EShipSlot.Weapon && kvp.Key != EShipSlot.Dodge)
			{
				maxLevel = kvp.Value;
				
				if(maxLevel > 0)
				{
					m_ConsumablePerks ++;
				}
			}
		}

		int index = 0;

		// Chooses where the consumable run starts: 1 perk uses slot 3, 2 use slots 5 and 6, and 3
		// use slots 2 to 4; any other count starts at 0. UpdateActiveGlow repeats this table.
		if(m_ConsumablePerks == 1)
		{
			index = 3;
		}
		else if(m_ConsumablePerks == 2)
		{
			index = 5;
		}
		else if(m_ConsumablePerks == 3)
		{
			index = 2;
		}

		foreach(KeyValuePair<EShipSlot, int> kvp in dictionary)
		{
			if(kvp.Key != EShipSlot.Bomb && kvp.Key != EShipSlot.Weapon && kvp.Key != EShipSlot.Dodge)
			{
				maxLevel = kvp.Value;
				
				if(maxLevel > 0)
				{
					currentLevel = ship.GetSlotLevel(kvp.Key);
					
					GameObject icon = null;
					
					// Takes the first icon with this slot type; with no match, the slot still gets
					// its text and its pack.
					for(int i = 0; i < perkLookup.Length; i ++)
					{
						if(perkLookup[i].SlotType == kvp.Key)
						{
							icon = perkLookup[i].Icon;
							break;
						}
					}

					if(icon != null)
					{
						icon.transform.parent = perkIcon[index].transform;
						icon.transform.localPosition = Vector3.zero;
						icon.transform.localScale = iconScale;
						icon.SetActive(true);
					}
					
					perkSysName[index].Text = TextData.GetPerkName(kvp.Key);
					perkSysLevel[index].Text = currentLevel.ToString() + "/" + maxLevel.ToString();
					
					perkPack[index].transform.localScale = Vector3.zero;
					perkPack[index].SetActive(true);
					
					m_ActiveIndexes.Add(index);
					m_ActivePerks.Add(kvp.Key);

					index ++;
				}
			}
		}

		for(int i = 0; i < whiteStripes.Length; i ++)
		{
			LayerUtils.SetLayerRecursively(whiteStripes[i], LayerUtils.LAYER_NAME_HUD);
		}

		// Grows from whatever scale is current, so a Show during a shrink continues from mid-size.
		m_ScaleStart = m_ScaleCurrent;
		m_ScaleGoal = Vector3.one;
		m_ScaleTimer1 = 0.0f;
		m_ScaleTimer2 = 0.0f;
		
		if(instant == true)
		{
			m_ScaleTimer1 = Tuner.MenuTransitionTime;
			m_ScaleTimer2 = Tuner.MenuTransitionTime;
		}
		
		m_State = EState.Appear;

		StartCoroutine("UpdateActiveGlow");
	}

	/// <summary>
	/// Timer2 advances at full rate until timer1 reaches 15% of the transition time, and after that
	/// at a rate multiplied by 1 minus its progress. Example with a 1 s transition: at 0.15 s, a
	/// 0.02 s frame adds 0.02 × 0.85 = 0.017. That decay only approaches the end, so the margin
	/// snap below is what makes it finish.
	/// </summary>
	void UpdateScale()
	{
		if(m_State == EState.Visible || m_State == EState.Hidden)
		{
			return;
		}
		
		m_ScaleTimer1 += Time.deltaTime;
		
		if(m_ScaleTimer1 > Tuner.MenuTransitionTime)
		{
			m_ScaleTimer1 = Tuner.MenuTransitionTime;
		}
		
		if(m_ScaleTimer1 >= Tuner.MenuTransitionTime * 0.15f)
		{
			float slowdown = 1.0f - m_ScaleTimer2 / Tuner.MenuTransitionTime;
			m_ScaleTimer2 += Time.deltaTime * slowdown;
		}
		else
		{
			m_ScaleTimer2 += Time.deltaTime;
		}
		
		if(m_ScaleTimer2 >= Tuner.MenuTransitionTime - Tuner.MENU_TRANSITION_TIMER_MARGIN)
		{
			m_ScaleTimer2 = Tuner.MenuTransitionTime;
		}
		
		if(m_ScaleTimer2 > Tuner.MenuTransitionTime)
		{
			m_ScaleTimer2 = Tuner.MenuTransitionTime;
		}
		
		m_ScaleCurrent = Vector3.Lerp(m_ScaleStart, m_ScaleGoal, m_ScaleTimer2 / Tuner.MenuTransitionTime);

		orbCounter.transform.localScale = m_ScaleCurrent;
		cubeCounter.transform.localScale = m_ScaleCurrent;

		foreach(int i in m_ActiveIndexes)
		{
			perkPack[i].transform.localScale = m_ScaleCurrent;
		}
		
		// An exact float comparison works here because both clamps above assign MenuTransitionTime
		// itself.
		if(m_ScaleTimer2 == Tuner.MenuTransitionTime)
		{
			switch(m_State)
			{
				case EState.Appear:
				{
					m_State = EState.Visible;
					break;
				}
				
				case EState.Hide:
				{
					m_State = EState.Hidden;
					// Since the state is now Hidden, this Hide only zeroes the visuals and starts
					// no further animation.
					Hide();
					break;
				}
			}
		}
	}

	/// <summary>
	/// DelayWait counts down the random delay and then plays; Playing waits until both particle
	/// systems stop, then picks a new delay. Hidden slots are left alone here; only
	/// UpdateActiveGlow moves them into DelayWait.
	/// </summary>
	void UpdateGlowState()
	{
		if(m_GlowState == null || m_GlowState.Length == 0)
		{
			return;
		}

		for(int i = 0; i < m_GlowState.Length; i ++)
		{
			switch(m_GlowState[i])
			{
				case EGlowState.DelayWait:
				{
					m_GlowDelay[i] -= Time.deltaTime;

					if(m_GlowDelay[i] <= 0.0f)
					{
						SwitchGlowState(EGlowState.Playing, i);
					}

					break;
				}

				case EGlowState.Playing:
				{
					if(glowEffect1[i].isPlaying == false && glowEffect2[i].isPlaying == false)
					{
						SwitchGlowState(EGlowState.DelayWait, i);
					}

					break;
				}
			}
		}
	}

	/// <summary>
	/// Sets the layer for the new state, since the hidden layer is what makes a slot's glows
	/// invisible; entering Playing restarts both particle systems.
	/// </summary>
	private void SwitchGlowState(EGlowState state, int index)
	{
		switch(state)
		{
			case EGlowState.Hidden:
			{
				glowEffect1[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				glowEffect2[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				break;
			}
			
			case EGlowState.DelayWait:
			{
				glowEffect1[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				glowEffect2[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				
				m_GlowDelay[index] = Random.Range(glowDelayMin, glowDelayMax);
				
				break;
			}
			
			case EGlowState.Playing:
			{
				glowEffect1[index].gameObject.layer = LayerUtils.LAYER_ID_HUD;
				glowEffect1[index].Play();
				glowEffect2[index].gameObject.layer = LayerUtils.LAYER_ID_HUD;
				glowEffect2[index].Play();
				break;
			}
		}

		m_GlowState[index] = state;
	}

	/// <summary>
	/// Runs the index kept by an unaffordable Upgrade as a forced buy, then clears it so it runs
	/// once.
	/// </summary>
	public void CheckForcedBuy()
	{
		if(m_ForcedBuyIndex != -1)
		{
			Upgrade(m_ForcedBuyIndex, true);
			
			m_ForcedBuyIndex = -1;
		}
	}
	
	/// <summary>
	/// Maps the clicked item's name to a slot: "Icon2" to "Icon7" give 1 to 6, and any other name
	/// gives 0.
	/// </summary>
	void OnUpgrade(tk2dUIItem item)
	{
		int index = 0;
		
		if(item.name.Equals("Icon2"))
		{
			index = 1;
		}
		else if(item.name.Equals("Icon3"))
		{
			index = 2;
		}
		else if(item.name.Equals("Icon4"))
		{
			index = 3;
		}
		else if(item.name.Equals("Icon5"))
		{
			index = 4;
		}
		else if(item.name.Equals("Icon6"))
		{
			index = 5;
		}
		else if(item.name.Equals("Icon7"))
		{
			index = 6;
		}

		Upgrade(index, false);
	}
	
	private void Upgrade(int index, bool forcedBuy)
	{
		string perk = string.Empty;
		
		// The slot type is recovered from the displayed name, so TextData.GetPerkName and
		// GetPerkType must match for every perk shown.
		perk = perkSysName[index].Text;	
		EShipSlot slotType = TextData.GetPerkType(perk);

		if(forcedBuy == true)
		{
			// The loader is shown only when the popup reports that it jumped to buy confirmation.
			if(popUpManager.PerkUpgrade.SkipToBuyConfirmation(m_Ship, slotType) == true)
			{
				m_SharedAssets.ShowLoader();
			}
		}
		else
		{
			// An affordable upgrade clears any pending forced buy; otherwise the slot is
			// remembered and the popup is told to force the BuyConfirmation screen before it
			// opens.
			if(popUpManager.PerkUpgrade.CanAfford(m_Ship, slotType) == true)
			{
				m_ForcedBuyIndex = -1;
			}
			else
			{
				m_ForcedBuyIndex = index;
				
				PopUp.ForcedPurchaseScreen = EPopupType.BuyConfirmation;
			}

			m_SharedAssets.ShowLoader();
			popUpManager.PerkUpgrade.Open(m_Ship, slotType);
		}
	}

	/// <summary>
	/// Every 0.1 s or so, puts each active slot's glows on the HUD layer when the player's orbs
	/// cover the next upgrade's price, and hides them when they don't or when the perk is maxed.
	/// After a fixed update, any slot whose glows are both on HUD and whose glow state is Hidden
	/// starts its glow cycle.
	/// </summary>
	IEnumerator UpdateActiveGlow()
	{
		while(true)
		{
			int index = 0;

			// Walks the glow slots in the order Show filled them: dodge at 0, weapon at 1, then a
			// jump to the consumable start.
			foreach(EShipSlot slot in m_ActivePerks)
			{
				int currentLevel = m_Ship.GetSlotLevel(slot);
				int maxLevel = m_Ship.GetSlotLevelMax(slot);

				// The weapon's level comes from the ship's current weapon type, not from the
				// Weapon slot level.
				if(slot == EShipSlot.Weapon)
				{
					EWeaponType weaponType = m_Ship.WeaponType;
					currentLevel = m_Ship.GetWeaponLevel(weaponType);
				}

				if(currentLevel < maxLevel)
				{
					int nextLevel = currentLevel + 1;
					ShipUpgrade upgrade = null;
					
					if(slot == EShipSlot.Weapon)
					{
						EWeaponType weaponType = m_Ship.WeaponType;
						upgrade = ShipUpgradeData.GetUpgradeItem(weaponType, nextLevel);
					}
					else
					{
						upgrade = ShipUpgradeData.GetUpgradeItem(slot, nextLevel);
					}

					int price = upgrade.Price;
					
					if(SaveManager.GetOrbs() >= price)
					{
						glowEffect1[index].gameObject.layer = LayerUtils.LAYER_ID_HUD;
						glowEffect2[index].gameObject.layer = LayerUtils.LAYER_ID_HUD;
					}
					else
					{
						glowEffect1[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
						glowEffect2[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
					}
				}
				else
				{
					glowEffect1[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
					glowEffect2[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				}

				index ++;

				// After the weapon, jumps to the same consumable start index that Show used.
				if(slot == EShipSlot.Weapon)
				{
					if(m_ConsumablePerks == 1)
					{
						index = 3;
					}
					else if(m_ConsumablePerks == 2)
					{
						index = 5;
					}
					else if(m_ConsumablePerks == 3)
					{
						index = 2;
					}
				}
			}
			
			yield return new WaitForFixedUpdate();
			
			// Only slots in the Hidden glow state start a cycle, so a cycle already waiting or
			// playing isn't restarted.
			for(int i = 0; i < glowEffect1.Length; i ++)
			{
				if(glowEffect1[i].gameObject.layer == LayerUtils.LAYER_ID_HUD &&
				   glowEffect2[i].gameObject.layer == LayerUtils.LAYER_ID_HUD &&
				   m_GlowState[i] == EGlowState.Hidden)
				{
					SwitchGlowState(EGlowState.DelayWait, i);
				}
			}

			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Per-slot glow cycle: Hidden until UpdateActiveGlow enables it, then alternating between
	/// DelayWait and Playing.
	/// </summary>
	enum EGlowState
	{
		Hidden,
		DelayWait,
		Playing,
	}
	
	/// <summary>
	/// Appear and Hide are animating states; in Visible and Hidden, UpdateScale returns at once.
	/// </summary>
	enum EState
	{
		Appear,
		Hide,
		Visible,
		Hidden,
	}
}
