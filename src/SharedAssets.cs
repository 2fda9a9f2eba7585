/*
 * Holds UI pieces shared across menus: pooled consumable icons, a loading icon and a full-screen
 * button blocker. Init runs once; it clones each configured lookup onto a new GameObject with its
 * own instantiated normal and grey icons, hides everything, and finds the popup manager and the
 * optional menu hub. The Show and Hide methods then lend icons from those pools, while ShowLoader
 * raises the blocker and moves the loading icon onto the HUD layer. Update lowers the blocker by
 * itself once the loader is hidden and nothing else needs input locked.
 */
using UnityEngine;

public class SharedAssets : MonoBehaviour
{
    [SerializeField]
    private GameObject buttonBlocker;   // Disables all UIButtons and keeps them disabled until loadingIcon is hidden again
    [SerializeField]
    private GameObject loadingIcon;
    [SerializeField]
    private ConsumableIconLookup[] consumableIcons;

    //-----

    private ConsumableIconLookup[] m_ConsumableIcons;
    private PopupManager m_PopUpManager;
    private MenuHub m_MenuHub;
    private EFade m_FadeState;

    private bool m_Initialized;                         // Activated to update
    public bool Initialized { get { return m_Initialized; } }

    //-----

    public void Init()
    {
        if (m_Initialized)
            return;

        // The serialized lookups serve as templates; the copies own newly instantiated icons,
        // IconCount normal and IconCount grey for each entry, so a count of 3 gives 6 objects.
        m_ConsumableIcons = new ConsumableIconLookup[consumableIcons.Length];
        for (int i = 0; i < consumableIcons.Length; ++i)
        {
            // Object for holding the lookup table
            GameObject obj = new GameObject(consumableIcons[i].gameObject.name);

            m_ConsumableIcons[i] = obj.AddComponent<ConsumableIconLookup>();
            m_ConsumableIcons[i].ConsumableType = consumableIcons[i].ConsumableType;

            int count = consumableIcons[i].IconCount;
            m_ConsumableIcons[i].IconCount = count;
            m_ConsumableIcons[i].Init(count);

            for (int j = 0; j < count; ++j)
            {
                GameObject normal = Instantiate(consumableIcons[i].PrefabNormal) as GameObject;
                m_ConsumableIcons[i].SetIconNormal(j, normal);

                GameObject grey = Instantiate(consumableIcons[i].PrefabGrey) as GameObject;
                m_ConsumableIcons[i].SetIconGrey(j, grey);
            }
        }
        buttonBlocker.SetActive(false);
        HideAllConsumableIcons();
        HideLoader(true);

        //-----

        m_PopUpManager = GameObject.Find("PopUpManager").GetComponent<PopupManager>();
        // The popup manager found just above must exist, because Update reads it every frame; the
        // menu hub is optional and stays null when it is absent.
        GameObject menuHubObject = GameObject.Find("MenuHub");
        if (menuHubObject != null)
            m_MenuHub = menuHubObject.GetComponent<MenuHub>();

        //----

        m_Initialized = true;
    }

    //-----

    void Update()
    {
        if (!m_Initialized)
            return;

        // The blocker is released only when no popup is visible and the loading icon sits on the
        // hidden layer, and, where a menu hub exists, its ship biography is closed and it is not
        // entering the game.
        if (buttonBlocker.activeSelf && !m_PopUpManager.Visible() && loadingIcon.layer == LayerUtils.LAYER_ID_HIDDEN)
        {
            if (m_MenuHub == null || (m_MenuHub != null && (!m_MenuHub.ShipBiography.Active && !m_MenuHub.EnteringGame)))
            {
                BlockButtons(false);
            }
        }
        //-----
    }

    //-----

    public void HideAllConsumableIcons()
    {
        if (m_ConsumableIcons != null)
        {
            for (int i = 0; i < m_ConsumableIcons.Length; ++i)
            {
                m_ConsumableIcons[i].Reset();
            }
        }
    }

    //-----

    public void HideConsumableIcon(GameObject icon)
    {
        if (m_ConsumableIcons != null)
        {
            for (int i = 0; i < m_ConsumableIcons.Length; ++i)
            {
                if (m_ConsumableIcons[i].Reset(icon))
                    break;
            }
        }
    }

    //-----

    public GameObject ShowColorConsumableIcon(EConsumableType type, GameObject parent, Vector3 scale, float depth)
    {
        // The index starts at 0, so a type with no matching lookup falls back to the first
        // lookup's icons.
        int index = 0;
        for (int i = 0; i < m_ConsumableIcons.Length; ++i)
        {
            if (m_ConsumableIcons[i].ConsumableType == type)
            {
                index = i;
                break;
            }
        }

        // When GetIconNormal returns null, nothing is moved and null goes back to the caller.
        GameObject icon = m_ConsumableIcons[index].GetIconNormal();
        if (icon != null)
        {
            icon.transform.parent = parent.transform;
            // The icon is centered on the parent and pushed along the parent's local forward axis
            // by depth.
            icon.transform.localPosition = Vector3.zero + Vector3.forward * depth;
            icon.transform.localScale = scale;
            icon.SetActive(true);
        }
        return icon;
    }

    //-----

    public GameObject ShowGreyConsumableIcon(EConsumableType type, GameObject parent, Vector3 scale, float depth)
    {
        int index = 0;
        for (int i = 0; i < m_ConsumableIcons.Length; ++i)
        {
            if (m_ConsumableIcons[i].ConsumableType == type)
            {
                index = i;
                break;
            }
        }

        GameObject icon = m_ConsumableIcons[index].GetIconGrey();
        if (icon != null)
        {
            icon.transform.parent = parent.transform;
            icon.transform.localPosition = Vector3.zero + Vector3.forward * depth;
            icon.transform.localScale = scale;
            icon.SetActive(true);
        }
        return icon;
    }

    //-----

    public void ShowLoader()
    {
        BlockButtons(true);
        // The loader is shown and hidden by changing its layer, not by SetActive, and Update
        // checks that layer.
        LayerUtils.SetLayerRecursively(loadingIcon, LayerUtils.LAYER_NAME_HUD);
    }

    //-----

    public void HideLoader(bool includeBlocker)
    {
        // With includeBlocker false the blocker stays up here, and Update lowers it later once its
        // other conditions hold.
        LayerUtils.SetLayerRecursively(loadingIcon, LayerUtils.LAYER_NAME_HIDDEN);
        if (includeBlocker)
        {
            BlockButtons(false);
        }
    }

    //-----

    public void BlockButtons(bool block)
    {
        buttonBlocker.SetActive(block);
    }

    // Called by the older MenuLeaderboardMain; this version keeps no font assets to release.
    public void CleanUpFonts()
    {
    }

    //-----

    private void OnCall()
    {
    }

    //-----
}
