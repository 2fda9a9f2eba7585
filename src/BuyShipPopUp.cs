/*
 * Shows a confirmation popup for buying a ship hull. Open fills the system-font labels with the
 * hull's localized name, description, weapon name and price, shows the icon for its currency and
 * the preview models for the chosen hull and weapon, then starts the Opening coroutine. Purchase
 * marks the menu's current hull as bought and selected, deducts the stored hull's price in its
 * currency from both the save data and the menu counters, rebuilds and saves the menu, and hides.
 * Back reopens the weapon selection popup. Open must run before Purchase, because Purchase reads
 * the hull that Open stores.
 */
using UnityEngine;

public class BuyShipPopUp : PopUp
{
    [SerializeField] private MenuShipLookup[]   ships;
    [SerializeField] private MenuWeaponLookup[] weapons;

    [SerializeField] private GameObject iconPriceOrb;
    [SerializeField] private GameObject iconPriceCube;

    [SerializeField] private tk2dTextMesh textName;
    [SerializeField] private tk2dTextMesh textDescription;
    [SerializeField] private tk2dTextMesh textWeapon;
    [SerializeField] private tk2dTextMesh textBuy;
    [SerializeField] private tk2dTextMesh textPrice;

    [SerializeField] private SysFontText textSysName;
    [SerializeField] private SysFontText textSysDescription;
    [SerializeField] private SysFontText textSysWeapon;
    [SerializeField] private SysFontText textSysBuy;
    [SerializeField] private SysFontText textSysPrice;

    [SerializeField] private MenuHub menuHub;

    private ShipHull m_ShipHull;
    private int      m_Price;

    /// <summary>
    /// Hides the tk2d text meshes so that only the SysFontText labels appear, then lets the base
    /// popup run its own setup.
    /// </summary>
    public override void Init()
    {
        textName       .gameObject.SetActive(false);
        textDescription.gameObject.SetActive(false);
        textWeapon     .gameObject.SetActive(false);
        textBuy        .gameObject.SetActive(false);
        textPrice      .gameObject.SetActive(false);

        base.Init();
    }

    public void Open(ShipHull ship, EWeaponType weaponType)
    {
        // A second Open while an opening is already under way is ignored, so the stored hull and
        // the visible models are not switched in the middle of the animation.
        if (m_Opening)
        {
            return;
        }

        m_Opening = true;

        string nameText   = TextData .GetText       (ship.Name);
        string descText   = TextData .GetText       (ship.Description);
        string weaponText = TextData .GetWeaponName (weaponType);

        m_ShipHull = ship;

        // Both price icons are cleared first, so a price type other than Orbs or Cubes leaves
        // neither icon shown.
        iconPriceOrb .SetActive(false);
        iconPriceCube.SetActive(false);

        EPriceType priceType = ship.PriceType;
        int        price     = ship.Price;

        switch (priceType)
        {
            case EPriceType.Orbs:
                iconPriceOrb.SetActive(true);
                break;

            case EPriceType.Cubes:
                iconPriceCube.SetActive(true);
                break;
        }

        textSysName       .Text = nameText;
        textSysDescription.Text = descText;
        textSysWeapon     .Text = weaponText;
        textSysPrice      .Text = price.ToString();

        EShipHull type = ship.HullType;

        // Every entry whose HullType matches is enabled and every other entry is disabled, so if
        // no entry matches, no ship preview is shown at all; the weapon loop below follows the
        // same rule.
        for (int i=0; i<ships.Length; i++)
        {
            if (ships[i].HullType == type)
            {
                ships[i].ShipObject.SetActive(true);
            }
            else
            {
                ships[i].ShipObject.SetActive(false);
            }
        }

        for (int i=0; i<weapons.Length; i++)
        {
            if (weapons[i].WeaponType == weaponType)
            {
                weapons[i].WeaponObject.SetActive(true);
            }
            else
            {
                weapons[i].WeaponObject.SetActive(false);
            }
        }

        // Started by name, so this runs the Opening coroutine that PopUp declares, or an override
        // of it.
        StartCoroutine("Opening");
    }

    public override void Show()
    {
        // The buy label is set on every Show rather than in Open, so it is refreshed each time the
        // popup appears.
        textSysBuy.Text = TextData.GetText("TID_BUY");

        base.Show();
    }

    private void Purchase()
    {
        // The hull marked as bought is the one the menu currently has, while the price further
        // down comes from m_ShipHull, which Open stored.
        EShipHull shopType = menuHub.GetCurrentHullType();

        // SET SHIP AS PURCHASED
        SaveManager.SetPurchased(shopType);

        // SET SHIP AS SELECTED
        ShipHullData.SelectedShip = shopType;

        // GET SHIP PRICE
        EPriceType type  = m_ShipHull.PriceType;
        int        price = m_ShipHull.Price;

        // REMOVE CORRECT CURRENCY
        switch (type)
        {
            // The amount is removed from both the save data and the menu's own counter, so the
            // display matches without rereading the saves; a price type that is neither Orbs nor
            // Cubes deducts nothing.
            case EPriceType.Orbs:
                SaveManager.RemoveOrbs(price);
                menuHub.RemoveOrbs(price);
                break;

            case EPriceType.Cubes:
                SaveManager.RemoveCubes(price);
                menuHub.RemoveCubes(price);
                break;
        }

        // UPDATE
        menuHub.MenuShips.CreateShips();
        // These run after CreateShips, so the refreshed elements and text reflect the new purchase
        // and balance.
        menuHub.UpdateMenuElements();
        menuHub.UpdateMenuText();

        // SAVE
        SaveManager.SaveData();

        // SOUND
        menuHub.SoundManager.PlayCashRegister();

        // CLOSE POPUP
        Hide();
    }

    private void Back()
    {
        // The weapon selection popup is shown through the popup manager's coroutine, and this
        // popup hides at once.
        StartCoroutine(m_PopUpManager.Show(EPopupType.SelectWeapon));

        Hide();
    }
}
