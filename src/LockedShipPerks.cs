/*
 * Fills a panel of perk holders with the maximum level a ship hull allows for each ability. Show
 * first hides everything. It then fills the next holders in turn: the dodge icon, the icon for the
 * hull's weapon type, and up to three icons for other slot kinds with a positive maximum. Each
 * icon is reparented into a perkIcon holder alongside its level text. The first holder used
 * depends on how many extra slot kinds qualify, so each case fills its own block of holders. Each
 * filled holder's name is recorded in two dictionaries, which OnClick reads to open the perk info
 * popup for the clicked item.
 */
using UnityEngine;
using System.Collections.Generic;

public class LockedShipPerks : MonoBehaviour
{
    [SerializeField]
    private PopupManager popUpManager;

    [SerializeField]
    private Vector3 iconScale;
    
    [SerializeField]
    private PerkIconLookup[] perkLookup;

    [SerializeField]
    private GameObject[] perkIcon;

    [SerializeField]
    private tk2dTextMesh[] perkLevel;

    [SerializeField]
    private SysFontText[] perkSysLevel;

    [SerializeField]
    private tk2dTextMesh textTitle;

    [SerializeField]
    private SysFontText textSysTitle;

    private Dictionary<string, EShipSlot> m_DicSlotTypes;

    private Dictionary<string, EWeaponType> m_DicWeaponTypes;

    private SharedAssets m_SharedAssets;

    /// <summary>
    /// Must run before Show, because Show clears the two dictionaries created here. It also hides
    /// the tk2d title and level meshes, while Show and Hide work only with the SysFont texts.
    /// </summary>
    public void Init()
    {
        m_SharedAssets = GameObject.Find("SharedAssets").GetComponent<SharedAssets>();

        textTitle.gameObject.SetActive(false);
        for(int i=0; i<perkLevel.Length; i++)
            perkLevel[i].gameObject.SetActive(false);

        m_DicSlotTypes = new Dictionary<string, EShipSlot>();
        m_DicWeaponTypes = new Dictionary<string, EWeaponType>();
    }

    public void Hide()
    {
        // Text
        textSysTitle.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;

        // Icons
        for (int i = 0; i < perkLookup.Length; i++)
        {
            // Detaching sends each icon to the scene root so that the next Show can reparent it
            // under a different holder.
            perkLookup[i].Icon.transform.parent = null;
            perkLookup[i].Icon.SetActive(false);
                        
        }
        for (int i = 0; i < perkIcon.Length; i++)
        {
            perkIcon[i].SetActive(false);
        }

        // Levels
        for (int i = 0; i < perkSysLevel.Length; i++)
        {
            perkSysLevel[i].gameObject.SetActive(false);
        }
        
    }

    public void Show(ShipHull ship)
    {
        Hide();

        m_DicSlotTypes.Clear();
        m_DicWeaponTypes.Clear();
        
        // Text
        textSysTitle.gameObject.layer = LayerUtils.LAYER_ID_HUD;
        textSysTitle.Text = TextData.GetText("TID_MAX_ABILITIES");

        // Icons
        Dictionary<EShipSlot, int> slotMaxLvl = ship.SlotLevelMax;

        // Counts only kinds other than Weapon and Dodge that have a positive maximum. This is the
        // same filter the extras loop applies.
        int numSlots = 0;
        foreach(KeyValuePair<EShipSlot, int> keyval in slotMaxLvl)
        {
            EShipSlot type = keyval.Key;
            if (type != EShipSlot.Weapon && type != EShipSlot.Dodge && keyval.Value > 0)
            {
                numSlots++;
            }
        }

        // Starting index 0, 5 or 9 for three or more, two, or at most one extra slots.
        int count = -1;
        // Worked layouts: three or more extras use holders 0 and 1, then 2 to 4. Two extras use 5
        // and 6, then 7 and 8. One or none use 9 and 10, then at most 11. So perkIcon and
        // perkSysLevel need at least 12 entries.
        if(numSlots >= 3)
            count = 0;
        if (numSlots == 2)
            count = 5;
        else if (numSlots <= 1)
            count = 9;

        int perkMaxLvl = 0;


        for (int i=0; i< perkLookup.Length; i++)
        {
            if (perkLookup[i].SlotType == EShipSlot.Dodge)
            {
                GameObject icon = perkLookup[i].Icon;
                // Only the first Dodge entry in perkLookup is used because of the break. If there
                // is none, the holder at count stays hidden, but count still advances below.
                icon.transform.parent = perkIcon[count].transform;
                icon.transform.localPosition = Vector3.zero;
                icon.transform.localScale = iconScale;
                perkIcon[count].SetActive(true);
                icon.SetActive(true);

                perkMaxLvl = ship.GetSlotLevelMax(EShipSlot.Dodge);
                perkSysLevel[count].Text = perkMaxLvl.ToString();
                perkSysLevel[count].gameObject.SetActive(true);

                // Dictionary.Add throws on a repeated key, so the names of the holders filled in
                // one Show must all differ.
                m_DicSlotTypes.Add(perkIcon[count].name, EShipSlot.Dodge);
                m_DicWeaponTypes.Add(perkIcon[count].name, EWeaponType.Max);

                perkIcon[count].GetComponent<tk2dUITweenItem>().OnEnable();
                perkIcon[count].GetComponent<tk2dUISoundItem>().OnEnable();
                break;
            }
        }

        count++;

        EWeaponType weaponType = ship.WeaponType;

        for (int i=0; i< perkLookup.Length; i++)
        {
            // The weapon icon is matched by both slot kind and the hull's weapon type. The level
            // shown always comes from the Weapon slot maximum.
            if (perkLookup[i].SlotType == EShipSlot.Weapon && perkLookup[i].WeaponType == weaponType)
            {
                GameObject icon = perkLookup[i].Icon;
                icon.transform.parent = perkIcon[count].transform;
                icon.transform.localPosition = Vector3.zero;
                icon.transform.localScale = iconScale;
                perkIcon[count].SetActive(true);
                icon.SetActive(true);

                perkMaxLvl = ship.GetSlotLevelMax(EShipSlot.Weapon);
                perkSysLevel[count].Text = perkMaxLvl.ToString(); ;
                perkSysLevel[count].gameObject.SetActive(true);

                m_DicSlotTypes.Add(perkIcon[count].name, EShipSlot.Weapon);
                m_DicWeaponTypes.Add(perkIcon[count].name, weaponType);

                perkIcon[count].GetComponent<tk2dUITweenItem>().OnEnable();
                perkIcon[count].GetComponent<tk2dUISoundItem>().OnEnable();
                break;
            }
        }

        count++;

        // The widest layout has room for three extra slots; any more are left out.
        int countMax = count + 3;

        // Extras are placed in the dictionary's enumeration order, so when more than three
        // qualify, that order decides which three appear.
        foreach (KeyValuePair<EShipSlot, int> keyval in slotMaxLvl)
        {
            EShipSlot type = keyval.Key;
            if (type != EShipSlot.Weapon &&  type != EShipSlot.Dodge)
            {
                perkMaxLvl = keyval.Value;
                if (perkMaxLvl > 0 && count < countMax)
                {
                    GameObject foundIcon = null;

                    for (int i=0; i< perkLookup.Length; i++)
                    {
                        if (perkLookup[i].SlotType == type)
                        {
                            foundIcon = perkLookup[i].Icon;
                            break;
                        }
                    }

                    // Without a matching icon the holder stays hidden and gets no dictionary
                    // entry. Its level text still shows, and the holder still counts toward the
                    // limit of three.
                    if(foundIcon != null)
                    {
                        foundIcon.transform.parent = perkIcon[count].transform;
                        foundIcon.transform.localPosition = Vector3.zero;
                        foundIcon.transform.localScale = iconScale;
                        perkIcon[count].SetActive(true);
                        foundIcon.SetActive(true);

                        m_DicSlotTypes.Add(perkIcon[count].name, type);
                        m_DicWeaponTypes.Add(perkIcon[count].name, EWeaponType.Max);

                        perkIcon[count].GetComponent<tk2dUITweenItem>().OnEnable();
                        perkIcon[count].GetComponent<tk2dUISoundItem>().OnEnable();
                    }

                    // Bomb slots always display 0 as their level while still taking a holder.
                    if (type == EShipSlot.Bomb)
                        perkMaxLvl = 0;

                    perkSysLevel[count].Text = perkMaxLvl.ToString();
                    perkSysLevel[count].gameObject.SetActive(true);

                    count++;
                }
            }
        }
    }

    /// <summary>
    /// Looks up the clicked item's name in both dictionaries. A name that Show did not record
    /// leaves both values at Max, and they are passed to the popup unchanged.
    /// </summary>
    private void OnClick(tk2dUIItem item)
    {
        EShipSlot slotType = EShipSlot.Max;
        EWeaponType weaponType = EWeaponType.Max;

        foreach (KeyValuePair<string, EShipSlot> keyval in m_DicSlotTypes)
        {
            if(keyval.Key == item.name)
            {
                slotType = keyval.Value;
                break;
            }
        }

        foreach (KeyValuePair<string, EWeaponType> keyval in m_DicWeaponTypes)
        {
            if(keyval.Key == item.name)
            {
                weaponType = keyval.Value;
                break;
            }
        }

        m_SharedAssets.ShowLoader();
        popUpManager.PerkInfo.OpenPopUp(slotType, weaponType);
    }
}
