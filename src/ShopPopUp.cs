/*
 * Sells premium lives, cubes and orbs from three scrolling lists. Init builds every list once. For
 * each premium it creates a panel from the shared prefab, stacks the panel downward inside the
 * list content and gives it this pop up and its premium; it then sizes each scroll area from the
 * bounds of its content. Open shows just one list with a title and refreshes that list's price
 * texts. It then runs the Opening coroutine, which waits for icon layout, shows the pop up and
 * enables it once ready. Close checks for a forced purchase screen before hiding.
 */
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Shop pop up.
/// </summary>
public class ShopPopUp : PopUp
{
	/// <summary>
	/// Selects which list Open shows.
	/// </summary>
	public enum ECategory
	{
		Lives,
		Cubes,
		Orbs
	}

	[SerializeField]
	private GameObject panelPrefab = null;
	[SerializeField]
	private tk2dUIScrollableArea scrollingListLives = null;
	[SerializeField]
	private tk2dUIScrollableArea scrollingListCubes = null;
	[SerializeField]
	private tk2dUIScrollableArea scrollingListOrbs = null;
	[SerializeField]
	private GameObject listContentLives = null;
	[SerializeField]
	private GameObject listContentCubes = null;
	[SerializeField]
	private GameObject listContentOrbs = null;
	[SerializeField]
	private tk2dUIScrollbar scrollBarLives = null;
	[SerializeField]
	private tk2dUIScrollbar scrollBarCubes = null;
	[SerializeField]
	private tk2dUIScrollbar scrollBarOrbs = null;
	[SerializeField]
	private tk2dTextMesh textTitleBig = null;
	[SerializeField]
	private tk2dTextMesh textTitleSmall = null;

	[SerializeField]
	private SysFontText textSysTitleBig = null;
	[SerializeField]
	private SysFontText textSysTitleSmall = null;

	private List<PremiumItemPanel> m_LifePanels;
	private List<PremiumItemPanel> m_CubePanels;
	private List<PremiumItemPanel> m_OrbPanels;

	/// <summary>
	/// Layout constants: each panel sits ITEM_MARGIN_Y below the previous one and at ITEM_MARGIN_Z
	/// along z, and a scroll area's content length is its content height minus
	/// LIST_HEIGHT_DECREASE.
	/// </summary>
	private const float ITEM_MARGIN_X = 0.0f;
	private const float ITEM_MARGIN_Y = 29.0f;
	private const float ITEM_MARGIN_Z = -5.0f;
	private const float LIST_HEIGHT_DECREASE = 36.0f;

	/// <summary>
	/// Called when instantiated.
	/// </summary>
	public override void Init()
	{
		// Unlike the other pop ups, this class runs the base setup before its own.
		base.Init();

		textTitleBig.gameObject.SetActive(false);
		textTitleSmall.gameObject.SetActive(false);

		m_LifePanels = new List<PremiumItemPanel>();
		m_CubePanels = new List<PremiumItemPanel>();
		m_OrbPanels = new List<PremiumItemPanel>();

		MenuHub menuHub = null;

		// The MenuHub is looked up by name; when it is absent, the premiums keep whatever MenuHub
		// they already had.
		GameObject go = GameObject.Find("MenuHub");

		if (go != null)
		{
			menuHub = go.GetComponent<MenuHub>();
		}

		// position vertically to lives premium shop items
		float y = 0.0f;

		List<Premium> premiumsLives = PremiumData.ExtraLifePremiums;

		foreach (Premium premium in premiumsLives)
		{
			if (menuHub != null)
			{
				premium.MenuHub = menuHub;
			}

			GameObject panelObject = (GameObject) Instantiate(panelPrefab);
			panelObject.transform.parent = listContentLives.transform;
			panelObject.transform.localPosition = Vector3.zero;
			panelObject.transform.localPosition += Vector3.left * ITEM_MARGIN_X;
			// Panels stack downward from the content origin: the third panel, with y at 58, lands
			// at local position (0, -58, -5).
			panelObject.transform.localPosition += Vector3.down * y;
			panelObject.transform.localPosition += Vector3.forward * ITEM_MARGIN_Z;
			y += ITEM_MARGIN_Y;

			PremiumItemPanel panel = panelObject.GetComponent<PremiumItemPanel>();			
			panel.SetInfo(this, premium);
			
			m_LifePanels.Add(panel);
		}

		// Full life premiums follow the extra life ones in the same column, so y is not reset
		// here.
		premiumsLives = PremiumData.FullLifePremiums;

		foreach (Premium premium in premiumsLives)
		{
			if (menuHub != null)
			{
				premium.MenuHub = menuHub;
			}

			GameObject panelObject = (GameObject) Instantiate(panelPrefab);
			panelObject.transform.parent = listContentLives.transform;
			panelObject.transform.localPosition = Vector3.zero;
			panelObject.transform.localPosition += Vector3.left * ITEM_MARGIN_X;
			panelObject.transform.localPosition += Vector3.down * y;
			panelObject.transform.localPosition += Vector3.forward * ITEM_MARGIN_Z;
			y += ITEM_MARGIN_Y;

			PremiumItemPanel panel = panelObject.GetComponent<PremiumItemPanel>();			
			panel.SetInfo(this, premium);
			
			m_LifePanels.Add(panel);
		}

		// position vertically to cubes premium shop items
		y = 0.0f;

		List<Premium> premiumsCubes = PremiumData.CubePremiums;
		// Cube and orb premiums are sorted with SortUtils.SortByPremiumValue before layout, so
		// their list order follows that comparison; life premiums keep their data order.
		premiumsCubes.Sort(SortUtils.SortByPremiumValue);

		foreach (Premium premium in premiumsCubes)
		{
			if (menuHub != null)
			{
				premium.MenuHub = menuHub;
			}

			GameObject panelObject = (GameObject) Instantiate(panelPrefab);
			panelObject.transform.parent = listContentCubes.transform;
			panelObject.transform.localPosition = Vector3.zero;
			panelObject.transform.localPosition += Vector3.left * ITEM_MARGIN_X;
			panelObject.transform.localPosition += Vector3.down * y;
			panelObject.transform.localPosition += Vector3.forward * ITEM_MARGIN_Z;
			y += ITEM_MARGIN_Y;

			PremiumItemPanel panel = panelObject.GetComponent<PremiumItemPanel>();			
			panel.SetInfo(this, premium);
			
			m_CubePanels.Add(panel);
		}

		// position vertically to orbs premium shop items
		y = 0.0f;

		List<Premium> premiumsOrbs = PremiumData.OrbPremiums;
		premiumsOrbs.Sort(SortUtils.SortByPremiumValue);

		foreach (Premium premium in premiumsOrbs)
		{
			if (menuHub != null)
			{
				premium.MenuHub = menuHub;
			}

			GameObject panelObject = (GameObject) Instantiate(panelPrefab);
			panelObject.transform.parent = listContentOrbs.transform;
			panelObject.transform.localPosition = Vector3.zero;
			panelObject.transform.localPosition += Vector3.left * ITEM_MARGIN_X;
			panelObject.transform.localPosition += Vector3.down * y;
			panelObject.transform.localPosition += Vector3.forward * ITEM_MARGIN_Z;
			y += ITEM_MARGIN_Y;

			PremiumItemPanel panel = panelObject.GetComponent<PremiumItemPanel>();			
			panel.SetInfo(this, premium);
			
			m_OrbPanels.Add(panel);
		}

		// Content length is set only for lists that have panels, from the combined bounds of the
		// content: bounds 120 units tall give a length of 84.
		if (m_LifePanels.Count > 0)
		{
			Bounds bounds = BoundsUtils.GetBounds(listContentLives);
			scrollingListLives.ContentLength = bounds.size.y - LIST_HEIGHT_DECREASE;
		}

		if (m_CubePanels.Count > 0)
		{
			Bounds bounds = BoundsUtils.GetBounds(listContentCubes);
			scrollingListCubes.ContentLength = bounds.size.y - LIST_HEIGHT_DECREASE;
		}

		if (m_OrbPanels.Count > 0)
		{
			Bounds bounds = BoundsUtils.GetBounds(listContentOrbs);
			scrollingListOrbs.ContentLength = bounds.size.y - LIST_HEIGHT_DECREASE;
		}
	}

	/// <summary>
	/// Checks for forced premium purchases.
	/// </summary>
	public bool CheckForcedPremiumItem()
	{
		// Only life and orb panels are checked; the first panel that reports a forced item ends
		// the search with true.
		foreach (PremiumItemPanel panel in m_LifePanels)
		{
			if (panel.CheckForcedItem())
			{
				return true;
			}
		}

		foreach (PremiumItemPanel panel in m_OrbPanels)
		{
			if (panel.CheckForcedItem())
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Open the specified category.
	/// </summary>
	/// <param name="category">Category.</param>
	public void Open(ECategory category)
	{
		// A price of 0 means no item is being bought, so the plain buy title is shown.
		Open(category, 0);
	}

	/// <summary>
	/// Open the specified category with item price info.
	/// </summary>
	/// <param name="category">Category.</param>
	/// <param name="itemPrice">Item price.</param>
	public void Open(ECategory category, int itemPrice)
	{
		// Calls made while an opening is in progress are ignored; the flag is not cleared here.
		if (m_Opening == true)
		{
			return;
		}

		m_Opening = true;

		// All lists and both titles are hidden first, so only the chosen category's list and one
		// title end up visible.
		scrollingListLives.gameObject.SetActive(false);
		scrollingListCubes.gameObject.SetActive(false);
		scrollingListOrbs.gameObject.SetActive(false);

		textSysTitleBig.gameObject.SetActive(false);
		textSysTitleSmall.gameObject.SetActive(false);

		switch (category)
		{
			case ECategory.Lives:
			{
				foreach (PremiumItemPanel panel in m_LifePanels)
				{
					panel.SetPriceText();
				}

				scrollingListLives.gameObject.SetActive(true);
				textSysTitleBig.Text = TextData.GetText("TID_BUY_LIVES");
				textSysTitleBig.gameObject.SetActive(true);
				break;
			}

			case ECategory.Cubes:
			{
				foreach (PremiumItemPanel panel in m_CubePanels)
				{
					panel.SetPriceText();
				}

				scrollingListCubes.gameObject.SetActive(true);

				if (itemPrice == 0)
				{
					textSysTitleBig.Text = TextData.GetText("TID_BUY_CUBES");
					textSysTitleBig.gameObject.SetActive(true);
				}
				else
				{
					// The small title names the shortfall: an item priced 500 with 320 cubes saved
					// shows 180.
					int missingCubes = itemPrice - SaveManager.GetCubes();
					string tid = TextData.GetText("TID_MISSING_CUBES");
					tid = TextUtils.SetParameter(tid, missingCubes.ToString());
					textSysTitleSmall.Text = tid;
					textSysTitleSmall.gameObject.SetActive(true);
				}

				break;
			}

			case ECategory.Orbs:
			{
				foreach (PremiumItemPanel panel in m_OrbPanels)
				{
					panel.SetPriceText();
				}

				scrollingListOrbs.gameObject.SetActive(true);

				if (itemPrice == 0)
				{
					textSysTitleBig.Text = TextData.GetText("TID_BUY_ORBS");
					textSysTitleBig.gameObject.SetActive(true);
				}
				else
				{
					int missingOrbs = itemPrice - SaveManager.GetOrbs();
					string tid = TextData.GetText("TID_MISSING_ORBS");
					tid = TextUtils.SetParameter(tid, missingOrbs.ToString());
					textSysTitleSmall.Text = tid;
					textSysTitleSmall.gameObject.SetActive(true);
				}

				break;
			}
		}

		// The scroll bars are hidden for every category.
		scrollBarLives.gameObject.SetActive(false);
		scrollBarCubes.gameObject.SetActive(false);
		scrollBarOrbs.gameObject.SetActive(false);

		// The coroutine is started by name, so this class's Opening override runs.
		StartCoroutine("Opening");
	}

	/// <summary>
	/// Opening procedure.
	/// </summary>
	protected override IEnumerator Opening()
	{
		// Waits on fixed updates until icon layout finishes, shows the pop up, waits until the
		// base class reports ready, and only then enables it.
		while (IconUtils.IsActive)
		{
			yield return new WaitForFixedUpdate();
		}

		Show();

		while (IsReady() == false)
		{
			yield return new WaitForFixedUpdate();
		}

		Enable();
	}

	/// <summary>
	/// Close this window.
	/// </summary>
	private void Close() /*HOOK*/
	{
		// The forced purchase check runs before the pop up is hidden.
		CheckForcedPurchaseScreen();
		Hide();
	}
}
