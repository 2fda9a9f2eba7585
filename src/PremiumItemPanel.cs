using UnityEngine;
using System.Collections;

public class PremiumItemPanel : MonoBehaviour
{
	/// <summary>
	/// Glow cycle: wait a random delay, play once, then wait again until the particles stop.
	/// </summary>
	private enum EGlowState
	{
		Hidden,			//no glow effect
		DelayWait,		//waiting before glowing
		Playing			//glowing visible
	}

	[SerializeField] private tk2dSpriteCollectionData spriteAtlas;
	[SerializeField] private GameObject iconItem;
	[SerializeField] private GameObject iconPrice;
	[SerializeField] private tk2dTextMesh textBuy;				//bitmap font when sys font is not supported
	[SerializeField] private tk2dTextMesh textDescription;		//bitmap font when sys font is not supported
	[SerializeField] private tk2dTextMesh textPrice;			//bitmap font when sys font is not supported
	[SerializeField] private SysFontText textSysBuy;
	[SerializeField] private SysFontText textSysDescription;
	[SerializeField] private SysFontText textSysPrice;
	[SerializeField] private float scaleOrbItem;
	[SerializeField] private float scaleCubeItem;
	[SerializeField] private float scaleLifeItem;
	[SerializeField] private float glowDelayMin;				//glow effect minimum delay before glowing
	[SerializeField] private float glowDelayMax;				//glow effect maximum delay before glowing
	[SerializeField] private ParticleSystem glowOrb;
	[SerializeField] private ParticleSystem glowCube;

	private ShopPopUp m_ParentMenu;
	private Premium m_Item;
	private EGlowState m_GlowState;
	private GameObject m_ItemIcon;
	private GameObject m_PriceIcon;
	private float m_GlowDelay;						//time left to startGlowing on wait
	private bool m_OpenBuyConfirmation;
	private bool m_ForcedItem;

	#region INTERNAL PROPERTIES
	public bool ForcedItem
	{
		get { return m_ForcedItem; }
		set { m_ForcedItem = value; }
	}
	#endregion

	private void Update()
	{
		//get current glow object
		ParticleSystem currentGlow = null;
		// Only orb and cube items have glow effects; other types skip the update.
		switch(m_Item.ItemType)
		{
			case EPremiumType.Orbs: currentGlow = glowOrb; break;
			case EPremiumType.Cubes: currentGlow = glowCube; break;
		}
		// Also returns when the matching ParticleSystem is not assigned.
		if(currentGlow == null)
		{
			return;
		}

		switch(m_GlowState)
		{
			case EGlowState.DelayWait:
				m_GlowDelay -= Time.deltaTime;
				if(m_GlowDelay <= 0.0f)
				{
					this.SwitchGlowState(EGlowState.Playing);
				}
				break;

			case EGlowState.Playing:
				if(!currentGlow.isPlaying)
				{
					this.SwitchGlowState(EGlowState.DelayWait);
				}
				break;
		}
	}

	#region INTERNAL METHODS
	private void SwitchGlowState(EGlowState state)
	{
		//get current glow object
		ParticleSystem currentGlow = null;
		switch(m_Item.ItemType)
		{
			case EPremiumType.Orbs: currentGlow = glowOrb; break;
			case EPremiumType.Cubes: currentGlow = glowCube; break;
		}
		if(currentGlow == null)
		{
			m_GlowState = EGlowState.Hidden;
			return;
		}

		//evaluate state
		switch(state)
		{
			case EGlowState.Hidden:
				// Hiding is done by moving the glow to a hidden layer rather than disabling it.
				currentGlow.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				break;

			case EGlowState.DelayWait:
				currentGlow.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				// A new random delay each cycle keeps several panels from glowing in sync.
				m_GlowDelay = Random.Range(glowDelayMin, glowDelayMax);
				break;

			case EGlowState.Playing:
				currentGlow.gameObject.layer = LayerUtils.LAYER_ID_HUD;
				currentGlow.Play();
				break;
		}
		m_GlowState = state;
	}
	#endregion

	#region PUBLIC INTERFACE
	public void Clear()
	{
		m_ItemIcon = null;
		m_PriceIcon = null;
	}

	public void SetInfo(ShopPopUp parentMenu, Premium item)
	{
		//disable bitmap font objects
		textBuy.gameObject.SetActive(false);
		textDescription.gameObject.SetActive(false);
		textPrice.gameObject.SetActive(false);

		//set font values for system font
		textSysDescription.Text = item.Description;
		textSysBuy.Text = TextData.GetText("TID_BUY");
		textSysPrice.Text = item.PriceString;

		m_ParentMenu = parentMenu;
		m_Item = item;

		SetItemIcon(item);
		SetPriceIcon();

		//glow
		m_GlowDelay = -1000.0f;
		m_OpenBuyConfirmation = false;
		this.SwitchGlowState(EGlowState.DelayWait);
	}

	//this public method updates the price label's price (usefull for discount promotions)
	public void SetPriceText()
	{
		//set font values for system font
		textSysPrice.Text = m_Item.PriceString;
	}

	//sets the Item image without having to create a prefab for each one of them
	private void SetItemIcon(Premium item)
	{
		tk2dSpriteCollectionData dataAtlas = spriteAtlas;
		if(dataAtlas != null)
		{
			//get sprite information
			string spriteName = string.Empty;
			EPremiumType itemType = item.ItemType;
			Vector3 localScale = Vector3.one;
			// Unlisted item types keep an empty sprite name and a unit scale.
			switch(itemType)
			{
				case EPremiumType.Orbs:
					spriteName = "icon_orb_blue";
					localScale *= scaleOrbItem;
					break;

				case EPremiumType.Cubes:
					spriteName = "icon_cube";
					localScale *= scaleCubeItem;
					break;

				case EPremiumType.ExtraLife:
				case EPremiumType.FullLives:
					spriteName = "icon_life";
					localScale *= scaleLifeItem;
					break;
			}

			//add to icon item
			m_ItemIcon = new GameObject();
			m_ItemIcon.transform.parent = iconItem.transform;
			m_ItemIcon.transform.localPosition = Vector3.zero;
			m_ItemIcon.transform.localScale = localScale;
			m_ItemIcon.name = spriteName;
			m_ItemIcon.layer = LayerUtils.LAYER_ID_HUD;

			//add and set sprite component
			tk2dSprite itemSprite = m_ItemIcon.AddComponent<tk2dSprite>();
			itemSprite.SetSprite(dataAtlas, dataAtlas.GetSpriteIdByName(spriteName));
			itemSprite.Build();
		}
	}

	//sets the item price image without having to create a prefab for each one of them
	private void SetPriceIcon()
	{
		tk2dSpriteCollectionData dataAtlas = spriteAtlas;
		if(dataAtlas != null)
		{
			//add to icon item
			Vector3 localScale = new Vector3(1.1f, 1.1f, 1.0f);
			// IAP price sprites are drawn smaller than orb and cube currency icons.
			if(m_Item.PriceType == EPriceType.IAP)
			{
				localScale = new Vector3(0.8f, 0.8f, 1.0f);
			}
			m_PriceIcon = new GameObject();
			m_PriceIcon.transform.parent = iconPrice.transform;
			m_PriceIcon.transform.localPosition = Vector3.zero;
			m_PriceIcon.transform.localScale = localScale;
			m_PriceIcon.name = m_Item.PriceSprite;
			m_PriceIcon.layer = LayerUtils.LAYER_ID_HUD;

			//add and set sprite component
			tk2dSprite itemSprite = m_PriceIcon.AddComponent<tk2dSprite>();
			itemSprite.SetSprite(dataAtlas, dataAtlas.GetSpriteIdByName(m_Item.PriceSprite));
			itemSprite.Build();
		}
	}

	//overrides this normal in order to open the IAP when forced item is true
	public bool CheckForcedItem()
	{
		// Cleared first so a forced item opens purchase only once.
		if(m_ForcedItem)
		{
			m_ForcedItem = false;
			if(m_Item.CanPurchase())
			{
				this.SelectItem();
			}
			return true;
		}
		return false;
	}
	#endregion

	#region PUBLIC INTERFACE
	private void SelectItem()
	{
		// Guards against starting the confirmation coroutine twice while one is running.
		if(!m_OpenBuyConfirmation)
		{
			m_OpenBuyConfirmation = true;
			StartCoroutine("OpenConfirmation");
		}
	}

	private IEnumerator OpenConfirmation()
	{
		//check to start
		if(m_Item.CanPurchase())
		{
			//evaluate type and start
			switch(m_Item.PriceType)
			{
				case EPriceType.Orbs:
				case EPriceType.Cubes:
					m_ParentMenu.PopUpManager.BuyPremium.Open(m_Item);
					// Waits until the buy popup is visible before hiding this panel.
					while(!m_ParentMenu.PopUpManager.Visible(EPopupType.BuyPremium))
					{
						yield return new WaitForFixedUpdate();
					}
					break;

				case EPriceType.IAP:

					m_Item.Purchase(null);
					if(!m_ParentMenu.PopUpManager.CheckForcedPremiumItem())
					{
						PopUp.CheckForcedPurchaseScreen();
					}
					break;
			}
		}
		//if can't buy, go to shop and wait to return to extra
		else
		{
			// Set so that on return from the shop CheckForcedItem opens this purchase.
			m_ForcedItem = true;
			EPriceType priceType = m_Item.PriceType;
			int itemPrice = m_Item.Price;

			// Only orb and cube prices redirect to a shop category; other price types open no
			// shop, and the Shop wait below can then keep waiting.
			switch(priceType)
			{
				case EPriceType.Cubes:
					m_ParentMenu.PopUpManager.Shop.Open(ShopPopUp.ECategory.Cubes, itemPrice);
					break;

				case EPriceType.Orbs:
					m_ParentMenu.PopUpManager.Shop.Open(ShopPopUp.ECategory.Orbs, itemPrice);
					break;
			}
			while(!m_ParentMenu.PopUpManager.Visible(EPopupType.Shop))
			{
				yield return new WaitForFixedUpdate();
			}
		}

		//hide this panel for faster transition
		m_ParentMenu.Hide();
		m_OpenBuyConfirmation = false;
	}
	#endregion
}
