/*
 * Clones the serialized icon count times when Start runs, then hides the template, and exposes the
 * clones by index along with the configured slot and weapon types.
 */
using UnityEngine;

public class PerkIconLookup : MonoBehaviour {
    [SerializeField] private EShipSlot slotType;
    [SerializeField] private EWeaponType weaponType;
    [SerializeField] private GameObject  icon;
    [SerializeField] private int         count = 1;

    private GameObject[] m_Icons;

    private void Start() {
        m_Icons = new GameObject[count];
        for (var i = 0; i < count; i++) {
            var icon = Instantiate(this.icon) as GameObject;
            m_Icons[i] = icon;
        }

        // The template is hidden only after cloning, so the clones keep its active state.
        this.icon.SetActive(false);
    }

    public EShipSlot  SlotType   => slotType;
    public EWeaponType WeaponType => weaponType;
    /// <summary>
    /// Icon and GetIcon read the array built in Start, so calling them before Start, or calling
    /// Icon with count 0, throws.
    /// </summary>
    public GameObject Icon       => m_Icons[0];

    public GameObject GetIcon(int index) {
        return m_Icons[index];
    }
}
