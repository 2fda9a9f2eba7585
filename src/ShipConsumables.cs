/*
 * Lays out a ship's buyable consumables as icons with full and empty dots, turns taps into a buy
 * popup or a currency shop, and pulses a glow on slots the player can afford. Show clears the old
 * layout through Hide, then fills icon positions from an offset chosen by slot count. Buy and
 * UpdateActiveGlow walk the ship's slot dictionary with the same skips, so a position maps back to
 * the same consumable. A coroutine started by Show marks affordable, non-full slots on the HUD
 * layer, and Update runs each marked glow through a cycle of random delay then play. Init must run
 * before Show, Hide or Update touch the glow arrays.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShipConsumables : MonoBehaviour
{
	[SerializeField] private PopupManager popUpManager;

	[SerializeField] private Vector3			iconScale;
	[SerializeField] private SimpleConsumableLookup[]	consumableLookup;
	[SerializeField] private DotLookup			dotLookup;
	/// <summary>
	/// Icon positions; Show uses entries from its offset onward, so this needs enough entries for
	/// the offset plus every consumable shown. consumableButton and the glow arrays are indexed the
	/// same way.
	/// </summary>
	[SerializeField] private GameObject[]		consumableIcon;
	[SerializeField] private tk2dUIItem[]		consumableButton;
	[SerializeField] private Vector3			dotLeftPos;
	[SerializeField] private Vector3			dotCenterPos;
	[SerializeField] private Vector3			dotRightPos;
	[SerializeField] private Vector3			dotLeftClosePos;
	[SerializeField] private Vector3			dotRightClosePos;
	[SerializeField] private tk2dTextMesh	textTitle;
	[SerializeField] private SysFontText	textSysTitle;
	/// <summary>
	/// glowEffect2 is read at every index of glowEffect1, so it must be at least as long.
	/// </summary>
	[SerializeField] private ParticleSystem[]	glowEffect1;
	[SerializeField] private ParticleSystem[]	glowEffect2;
	[SerializeField] private float			glow1PosZ;
	[SerializeField] private float			glow2PosZ;
	[SerializeField] private float			glowDelayMin;
	[SerializeField] private float			glowDelayMax;

	private SharedAssets		m_SharedAssets;
	private ShipHull			m_Ship;
	private EGlowState[]		m_GlowState;
	private float[]				m_GlowDelay;
	/// <summary>
	/// -1 means no pending purchase; otherwise the consumable position (counted before the offset)
	/// saved when the player was sent to the shop.
	/// </summary>
	private int					m_ForcedBuyIndex;

	/// <summary>
	/// Hidden is idle, DelayWait counts down m_GlowDelay, and Playing lasts until both particle
	/// systems of the slot have stopped.
	/// </summary>
	private enum EGlowState
	{
		Hidden,
		DelayWait,
		Playing,
	}

	public void Init()
	{
		m_SharedAssets = GameObject.Find("SharedAssets").GetComponent<SharedAssets>();
		textTitle.gameObject.SetActive(false);

		// Glow state arrays are sized by glowEffect1, so the glow loops stay within its length.
		m_GlowState = new EGlowState[glowEffect1.Length];
		m_GlowDelay = new float[glowEffect1.Length];

		for(int i=0; i<m_GlowState.Length; i++)
		{
			m_GlowState[i] = EGlowState.Hidden;
		}

		for(int i=0; i<glowEffect1.Length; i++)
		{
			// Zeroing and then adding forward leaves each glow at (0, 0, glowZ) on its parent.
			glowEffect1[i].transform.localPosition = Vector3.zero;
			glowEffect1[i].transform.localPosition += glow1PosZ * Vector3.forward;

			glowEffect2[i].transform.localPosition = Vector3.zero;
			glowEffect2[i].transform.localPosition += glow2PosZ * Vector3.forward;
		}

		m_ForcedBuyIndex = -1;

		dotLookup.Init();
	}

	void Update()
	{
		UpdateGlowState();
	}

	public void Hide()
	{
		// Stopping by string name matches the string-based StartCoroutine in Show.
		StopCoroutine("UpdateActiveGlow");

		textSysTitle.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;

		int i = 0;
		for(i=0; i<consumableLookup.Length; i++)
		{
			// Detaches each icon from the slot Show attached it to, so the next Show can put it
			// under a different slot.
			consumableLookup[i].Icon.transform.parent = null;
			consumableLookup[i].Icon.SetActive(false);
		}

		for(i=0; i<consumableIcon.Length; i++)
		{
			consumableIcon[i].SetActive(false);
		}

		for(i=0; i<consumableButton.Length; i++)
		{
			consumableButton[i].enabled = false;
		}

		for(i=0; i<glowEffect1.Length; i++)
		{
			glowEffect1[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
			glowEffect2[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		}

		for(i=0; i<m_GlowState.Length; i++)
		{
			m_GlowState[i] = EGlowState.Hidden;
		}

		dotLookup.HideAll();
	}

	public void Show(ShipHull ship)
	{
		Hide();

		textSysTitle.gameObject.layer = LayerUtils.LAYER_ID_HUD;
		textSysTitle.Text = TextData.GetText("TID_BUY_BOOSTERS");

		m_Ship = ship;

		int numSlots = ship.ConsumableSlots;

		// With 2 slots the consumables fill consumableIcon[3] and [4], with 1 slot
		// consumableIcon[5], otherwise they start at [0].
		int index = 0;
		if(numSlots == 2)
		{
			index = 3;
		}
		else if(numSlots == 1)
		{
			index = 5;
		}

		var maxLevels = ship.SlotLevelMax;
		foreach(var pair in maxLevels)
		{
			EShipSlot slotType = pair.Key;

			// Weapon and Dodge slots have no consumable, and slots with a max level of 0 are
			// skipped; Buy and UpdateActiveGlow apply the same filter.
			if(slotType == EShipSlot.Weapon ||
				slotType == EShipSlot.Dodge)
			{
				continue;
			}

			if(pair.Value <= 0)
			{
				continue;
			}

			EConsumableType consumableType = ConsumableData.GetConsumableType(slotType);

			GameObject obj = null;
			// If no lookup entry matches, the slot still gets its dots and button but no icon.
			for(int i=0; i<consumableLookup.Length; i++)
			{
				if(consumableLookup[i].ConsumableType == consumableType)
				{
					obj = consumableLookup[i].Icon;
					break;
				}
			}

			if(obj != null)
			{
				obj.transform.parent = consumableIcon[index].transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = iconScale;

				consumableIcon[index].SetActive(true);
				obj.SetActive(true);
			}

			int currentCount = ship.GetNumOfConsumable(consumableType);
			int maxCount = ship.GetConsumableMax(consumableType);

			// Full dots come first, then empty ones. For example, current 1 and max 3 gives a full
			// dot at dotLeftPos and empty dots at dotCenterPos and dotRightPos.
			for(int i=0; i<currentCount; i++)
			{
				GameObject dot = dotLookup.GetDotFull();
				dot.transform.parent = consumableIcon[index].transform;
				dot.transform.localPosition = GetDotPos(i, maxCount);

				dot.SetActive(true);
			}

			for(int i=currentCount; i<maxCount; i++)
			{
				GameObject dot = dotLookup.GetDotEmpty();
				dot.transform.parent = consumableIcon[index].transform;
				dot.transform.localPosition = GetDotPos(i, maxCount);

				dot.SetActive(true);
			}

			consumableButton[index].enabled = true;

			index++;
		}

		StartCoroutine("UpdateActiveGlow");
	}

	/// <summary>
	/// Only max counts of 1 to 3 have layouts; any other index or count returns Vector3.zero, the
	/// slot's origin.
	/// </summary>
	private Vector3 GetDotPos(int index, int maxCount)
	{
		if(maxCount == 1)
		{
			if(index == 0)
			{
				return dotCenterPos;
			}
		}
		else if(maxCount == 2)
		{
			if(index == 0)
			{
				return dotLeftClosePos;
			}
			if(index == 1)
			{
				return dotRightClosePos;
			}
		}
		else if(maxCount == 3)
		{
			if(index == 0)
			{
				return dotLeftPos;
			}
			if(index == 1)
			{
				return dotCenterPos;
			}
			if(index == 2)
			{
				return dotRightPos;
			}
		}
		return Vector3.zero;
	}

	private void UpdateGlowState()
	{
		// Guards against Update running before Init has built the arrays.
		if(m_GlowState == null || m_GlowState.Length == 0)
		{
			return;
		}

		for(int i=0; i<m_GlowState.Length; i++)
		{
			switch(m_GlowState[i])
			{
			// Counts down by frame time, then starts playing. Playing falls back to DelayWait once
			// both systems stop, so the glow repeats with random gaps until Hide resets it. Hidden
			// entries are not touched here.
			case EGlowState.DelayWait:
			{
				m_GlowDelay[i] -= Time.deltaTime;
				if(m_GlowDelay[i] <= 0)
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
	/// Visibility is switched by moving the particle objects between the hidden and HUD layers.
	/// Entering DelayWait rolls a fresh delay between glowDelayMin and glowDelayMax.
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

			m_GlowDelay[index] = UnityEngine.Random.Range(glowDelayMin, glowDelayMax);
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
	/// Retries the saved position as a forced buy, which opens the popup only if the player can now
	/// afford it. The saved position is cleared either way.
	/// </summary>
	public void CheckForcedBuy()
	{
		if(m_ForcedBuyIndex != -1)
		{
			Buy(m_ForcedBuyIndex, true);
			m_ForcedBuyIndex = -1;
		}
	}

	/// <summary>
	/// Maps the tapped item's name to a consumable position counted after the offset; for example
	/// "Icon5" gives 1. Names not listed give 0.
	/// </summary>
	private void OnBuy(tk2dUIItem item)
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
			index = 0;
		}
		else if(item.name.Equals("Icon5"))
		{
			index = 1;
		}
		else if(item.name.Equals("Icon6"))
		{
			index = 0;
		}

		Buy(index, false);
	}

	/// <summary>
	/// Counts the filtered slots in the same order as Show until the count equals index, then takes
	/// that slot's consumable type.
	/// </summary>
	private void Buy(int index, bool forcedBuy)
	{
		EConsumableType consumableType = EConsumableType.Max;

		int cnt = 0;
		int maxCnt = 0;

		var maxLevels = m_Ship.SlotLevelMax;
		foreach(var pair in maxLevels)
		{
			EShipSlot slotType = pair.Key;

			if(slotType == EShipSlot.Weapon ||
				slotType == EShipSlot.Dodge)
			{
				continue;
			}

			maxCnt = pair.Value;

			if(maxCnt <= 0)
			{
				continue;
			}

			if(cnt == index)
			{
				consumableType = ConsumableData.GetConsumableType(slotType);
				break;
			}
			cnt ++;
		}

		int currentCount = m_Ship.GetNumOfConsumable(consumableType);
		maxCnt = m_Ship.GetConsumableMax(consumableType);

		// A full consumable still opens the buy popup.
		if(currentCount == maxCnt)
		{
			popUpManager.HideAll();

			m_SharedAssets.ShowLoader();
			popUpManager.BuyConsumable.Open(consumableType);
		}
		else
		{
			int price = ConsumableData.GetConsumablePriceValue(consumableType);
			EPriceType priceType = ConsumableData.GetConsumablePriceType(consumableType);

			bool canBuy = false;
			// Only Cubes or Orbs with enough balance allow a purchase; any other price type leaves
			// canBuy false.
			if(priceType == EPriceType.Cubes && SaveManager.GetCubes() >= price)
			{
				canBuy = true;
			}
			else if(priceType == EPriceType.Orbs && SaveManager.GetOrbs() >= price)
			{
				canBuy = true;
			}

			// A forced retry does nothing while the player still can't afford it.
			if(forcedBuy)
			{
				if(canBuy)
				{
					popUpManager.HideAll();

					m_SharedAssets.ShowLoader();
					popUpManager.BuyConsumable.Open(consumableType);
				}
			}
			else
			{
				popUpManager.HideAll();

				m_SharedAssets.ShowLoader();

				if(canBuy)
				{
					// can buy
					m_ForcedBuyIndex = -1;
					popUpManager.BuyConsumable.Open(consumableType);
				}
				else
				{
					// if not enough currency -> redirect to shop
					m_ForcedBuyIndex = index;
					PopUp.ForcedPurchaseScreen = EPopupType.BuyConsumable;
					if(priceType == EPriceType.Cubes)
					{
						popUpManager.Shop.Open(ShopPopUp.ECategory.Cubes, price);
					}
					else if(priceType == EPriceType.Orbs)
					{
						popUpManager.Shop.Open(ShopPopUp.ECategory.Orbs, price);
					}
				}
			}
		}
	}

	/// <summary>
	/// Loops until Hide stops it. Each pass recomputes the same offset as Show and compares the orb
	/// balance with the price to put each shown slot's glow on the HUD or hidden layer.
	/// </summary>
	IEnumerator UpdateActiveGlow()
	{
		while(true)
		{
			int consumableTypes = m_Ship.ConsumableSlots;
			int index = 0;
			if(consumableTypes == 2)
			{
				index = 3;
			}
			else if(consumableTypes == 1)
			{
				index = 5;
			}

			var maxLevels = m_Ship.SlotLevelMax;
			foreach(var pair in maxLevels)
			{
				EShipSlot slotType = pair.Key;

				if(slotType == EShipSlot.Weapon ||
					slotType == EShipSlot.Dodge)
				{
					continue;
				}

				if(pair.Value <= 0)
				{
					continue;
				}

				EConsumableType consumableType = ConsumableData.GetConsumableType(slotType);
				int currentCount = m_Ship.GetNumOfConsumable(consumableType);
				int maxCount = m_Ship.GetConsumableMax(consumableType);

				if(currentCount < maxCount)
				{
					int price = ConsumableData.GetConsumablePriceValue(consumableType);

					if(SaveManager.GetOrbs() >= price)
					{
						// can buy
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
					// maxed out
					glowEffect1[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
					glowEffect2[index].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				}

				index ++;
			}

			// After a fixed-update wait, each glow with both systems on the HUD layer and still
			// Hidden starts its delay cycle; glows already cycling are left alone.
			yield return new WaitForFixedUpdate();

			for(int i=0; i<glowEffect1.Length; i++)
			{
				if(	glowEffect1[i].gameObject.layer == LayerUtils.LAYER_ID_HUD &&
					glowEffect2[i].gameObject.layer == LayerUtils.LAYER_ID_HUD &&
					m_GlowState[i] == EGlowState.Hidden)
				{
					SwitchGlowState(EGlowState.DelayWait, i);
				}
			}

			// Repeats the check every 0.1 seconds.
			yield return new WaitForSeconds(0.1f);
		}
	}
}
