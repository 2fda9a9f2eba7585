using UnityEngine;
using System.Collections;

/// <summary>
/// Main container class for popups.
/// </summary>
public class PopupManager : MonoBehaviour
{
    /// <summary>
    /// Each entry is matched by its Type; a getter returns the first match and casts it, so an
    /// entry whose Type disagrees with its class throws an InvalidCastException.
    /// </summary>
    [SerializeField]
    private PopUp[]         popups;
    /// <summary>
    /// The DailyReward popup.
    /// </summary>
    public DailyRewardPopUp DailyReward {
        get {
            // Linear scan of the serialized array; returns null when no entry has this type.
            for(int i = 0; i < popups.Length; i++) {
                if(popups[i].Type == EPopupType.DailyReward) {
                    return (DailyRewardPopUp)popups[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// The Info popup.
    /// </summary>
    public InfoPopUp        Info {
        get {
            for(int i = 0; i < popups.Length; i++) {
                if(popups[i].Type == EPopupType.Info) {
                    return (InfoPopUp)popups[i];
                }
            }
            return null;
        }
    }
    public PerkInfoPopUp        PerkInfo {
        get {
            for(int i = 0; i < popups.Length; i++) {
                if(popups[i].Type == EPopupType.PerkInfo) {
                    return (PerkInfoPopUp)popups[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// The Shop popup.
    /// </summary>
    public ShopPopUp        Shop {
        get {
            for(int i = 0; i < popups.Length; i++) {
                // Only a Shop entry that is not visible is returned, so with several Shop entries
                // a second one can be handed out while the first is open; once every Shop is
                // visible this returns null.
                if(popups[i].Type == EPopupType.Shop && 
                    popups[i].Visible == false) {
                    return (ShopPopUp)popups[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// The BuyPremium popup.
    /// </summary>
    public BuyPremiumPopUp  BuyPremium {
        get {
            for(int i = 0; i < popups.Length; i++) {
                if(popups[i].Type == EPopupType.BuyPremium) {
                    return (BuyPremiumPopUp)popups[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// The BuyConsumable popup.
    /// </summary>
    public BuyConsumablePopUp       BuyConsumable {
        get {
            for(int i = 0; i < popups.Length; i++) {
                if(popups[i].Type == EPopupType.BuyConsumable) {
                    return (BuyConsumablePopUp)popups[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// The BuyShip popup.
    /// </summary>
    public BuyShipPopUp     BuyShip {
        get {
            for(int i = 0; i < popups.Length; i++) {
                if(popups[i].Type == EPopupType.BuyShip) {
                    return (BuyShipPopUp)popups[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// The BuyConfirmation popup.
    /// </summary>
    public BuyConfirmationPopUp     BuyConfirmation {
        get {
            for(int i = 0; i < popups.Length; i++) {
                if(popups[i].Type == EPopupType.BuyConfirmation) {
                    return (BuyConfirmationPopUp)popups[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// The NewRecord popup.
    /// </summary>
    public NewRecordPopUp   NewRecord {
        get {
            for(int i = 0; i < popups.Length; i++) {
                if(popups[i].Type == EPopupType.NewRecord) {
                    return (NewRecordPopUp)popups[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// The LevelUp popup.
    /// </summary>
    public LevelupPopUp     LevelUp {
        get {
            for(int i = 0; i < popups.Length; i++) {
                if(popups[i].Type == EPopupType.LevelUp) {
                    return (LevelupPopUp)popups[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// The GameOver popup.
    /// </summary>
    public GameOverPopUp    GameOver {
        get {
            for(int i = 0; i < popups.Length; i++) {
                if(popups[i].Type == EPopupType.GameOver) {
                    return (GameOverPopUp)popups[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// The RankingDetails popup.
    /// </summary>
    public RankingPopUp     RankingDetails {
        get {
            for(int i = 0; i < popups.Length; i++) {
                if(popups[i].Type == EPopupType.RankingDetails) {
                    return (RankingPopUp)popups[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// The YesNo popup.
    /// </summary>
    public YesNoPopUp      YesNo {
        get {
            for(int i = 0; i < popups.Length; i++) {
                if(popups[i].Type == EPopupType.YesNo) {
                    return (YesNoPopUp)popups[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// The PerkUpgrade popup.
    /// </summary>
    public PerkUpgradePopUp PerkUpgrade {
        get {
            for(int i = 0; i < popups.Length; i++) {
                if(popups[i].Type == EPopupType.PerkUpgrade) {
                    return (PerkUpgradePopUp)popups[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// The LevelWarp popup.
    /// </summary>
    public LevelWarpPopUp   LevelWarp {
        get {
            for(int i = 0; i < popups.Length; i++) {
                if(popups[i].Type == EPopupType.LevelWarp) {
                    return (LevelWarpPopUp)popups[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// The Resurrect popup.
    /// </summary>
    public ResurrectPopUp   Resurrect {
        get {
            for(int i = 0; i < popups.Length; i++) {
                if(popups[i].Type == EPopupType.Resurrect) {
                    return (ResurrectPopUp)popups[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// Initializes the PopupManager.
    /// </summary>
	private void Start() { 
        // Null entries are skipped here, but every other loop in this class reads popups[i].Type
        // or Visible directly and throws on a null slot.
        for(int i = 0; i < popups.Length; i++) {
            if(popups[i] != null) {
                popups[i].Init();
            }
        }
    }

    /// <summary>
    /// Resets a popup.
    /// </summary>
    /// <param name="type">Type of the popup.</param>
    public void Reset(EPopupType type) {
        // Only the first entry of the given type is reset.
        for(int i = 0; i < popups.Length; i++) {
            if(popups[i].Type == type) {
                popups[i].Reset();
                break;
            }
        }
    }
    /// <summary>
    /// Check if the popup is opening.
    /// </summary>
    /// <returns>True if opening.</returns>
    public bool IsOpening() {
        for(int i = 0; i < popups.Length; i++) {
            if(popups[i].IsOpening == true) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Check if a specific popup is opening.
    /// </summary>
    /// <param name="type">The type of the popup.</param>
    /// <returns>True if opening.</returns>
    public bool IsOpening(EPopupType type) {
        bool isOpening = false;
        for(int i = 0; i < popups.Length; i++) {
            // The first matching entry that reports opening wins; later entries of the same type
            // cannot clear the result back to false.
            if(popups[i].Type == type && isOpening == false) {
                isOpening = popups[i].IsOpening;
            }
        }
        return isOpening;
    }
    /// <summary>
    /// Shows a popup.
    /// </summary>
    /// <param name="type">Type of the popup.</param>
    /// <returns>An IEnumerator.</returns>
    public IEnumerator Show(EPopupType type) {
        // A visible entry of the requested type is skipped, so the next entry of that type gets
        // shown; when every entry of that type is visible nothing is shown.
        for(int i = 0; i < popups.Length; i++) {
            if(popups[i].Type == type) {
                if(popups[i].Visible == true) {
                    continue;
                }
                // IsOpening is set before Show so callers polling IsOpening() see the popup as
                // busy during its transition.
                popups[i].IsOpening = true;
                popups[i].Show();
                // Waits one physics step at a time until the popup reports ready; Enable runs only
                // after that, and this never finishes if IsReady stays false.
                while(popups[i].IsReady() == false) {
                    yield return new WaitForFixedUpdate();
                }
                popups[i].Enable();
                // Only one entry is shown per call.
                break;
            }
        }
    }
    /// <summary>
    /// Hides all popups.
    /// </summary>
    public void HideAll() {
        for(int i = 0; i < popups.Length; i++) {
            // Only visible popups get Hide, so hidden ones are not hidden a second time.
            if(popups[i].Visible == true) {
                popups[i].Hide();
            }
        }
    }
    /// <summary>
    /// Hides a specific popup type.
    /// </summary>
    /// <param name="type">The type of the popup.</param>
    public void Hide(EPopupType type) {
        for(int i = 0; i < popups.Length; i++) {
            if(popups[i].Type == type) {
                popups[i].Hide();
                break;
            }
        }
    }
    /// <summary>
    /// Acts only on the first entry of the given type, like Hide.
    /// </summary>
    public void ForceClose(EPopupType type) {
        for(int i = 0; i < popups.Length; i++) {
            if(popups[i].Type == type) {
                popups[i].ForceClose();
                break;
            }
        }
    }
    
    /// <summary>
    /// Check if any popup is visible.
    /// </summary>
    /// <returns>True if any popup is visible.</returns>
    public bool Visible() {
        for(int i = 0; i < popups.Length; i++) {
            if(popups[i].Visible == true) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Check if a specific popup is visible.
    /// </summary>
    /// <param name="type">the type of the popup.</param>
    /// <returns>True if the popup is visible.</returns>
    public bool Visible(EPopupType type) {
        for(int i = 0; i < popups.Length; i++) {
            // Answers for the first entry of the type only; an unknown type reads as not visible.
            if(popups[i].Type == type) {
                return popups[i].Visible;
            }
        }
        return false;
    }
    /// <summary>
    /// Counts every visible entry, so several instances of the same type each count once.
    /// </summary>
    public int VisibleCount() {
        int count = 0;
        for(int i = 0; i < popups.Length; i++) {
            if(popups[i].Visible == true) {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Check if a specific popup is hidden.
    /// </summary>
    /// <param name="type">The type of the popup.</param>
    /// <returns>True if the popup is hidden.</returns>
    public bool Hidden(EPopupType type) {
        for(int i = 0; i < popups.Length; i++) {
            if(popups[i].Type == type) {
                // Hidden means the State is exactly Hidden; a popup in any other state, including
                // one mid-transition, is not hidden. An unknown type returns false here too.
                return popups[i].State == EPopUpState.Hidden;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Every Shop entry is checked, visible or not, and true is returned as soon as one reports a
    /// forced premium item.
    /// </summary>
    public bool CheckForcedPremiumItem() {
        for(int i = 0; i < popups.Length; i++) {
            if(popups[i].Type == EPopupType.Shop) {
                ShopPopUp shop = (ShopPopUp)popups[i];
                if(shop.CheckForcedPremiumItem()) {
                    return true;
                }
            }
        }
        return false;
    }
}
