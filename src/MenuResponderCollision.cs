/*
 * Routes menu screen releases and taps to the menu hub, dropping taps while a swipe, credits, a
 * popup or the ship biography is active.
 */
using UnityEngine;

public class MenuResponderCollision : MonoBehaviour {
	[SerializeField] Camera orthoCamera;
	[SerializeField] MenuTouchScript touchScript;
	[SerializeField] PopupManager popUpManager;
	[SerializeField] CreditsManager creditsManager;
	[SerializeField] MenuHub menuHub;
	[SerializeField] LayerMask shipMask;
	
	private Vector3 m_TempVector;
	
	private void Start () {
		m_TempVector = new Vector3();
	}
	
	public void ScreenRelease() {
		if (menuHub != null) {
			menuHub.ScreenRelease();
		}
	}
	
	/// <summary>
	/// Checks run in order. A live swipe ignores the tap, and active credits consume it, hiding
	/// only while their text scrolls. A visible popup ignores it, and an open biography is closed.
	/// Then on Main, a ray of up to 500 units against shipMask taps the ship unless ships are
	/// transitioning. On Play, a launch not yet entering the game skips to the fade.
	/// </summary>
	public void MenuTap(Vector3 screenPoint) {
		if (touchScript.IsSwipeAlive())
			return;
		
		if (creditsManager != null) {
			if (creditsManager.Active) {
				if (creditsManager.ScrollText)
					creditsManager.Hide();
				return;
			}
		}
		if (popUpManager != null) {
			if (popUpManager.Visible())
				return;
		}
		// The screen point's z is zeroed before the ray is built from the ortho camera.
		m_TempVector.x = screenPoint.x;
		m_TempVector.y = screenPoint.y;
		m_TempVector.z = 0.0f;
		if (menuHub != null) {
			if (menuHub.ShipBiography.Active) {
				menuHub.CloseShipBiography();
				return;
			}
			switch (menuHub.CurrentMenu) {
			case EMenuType.Main:
				RaycastHit hit;
				if (!menuHub.MenuShips.IsTransitionGoing())
					if (Physics.Raycast(orthoCamera.ScreenPointToRay(m_TempVector), out hit, 500.0f, shipMask)) {
						menuHub.ShipTapped(true);
					}
				break;
			case EMenuType.Play:
				if (menuHub.LaunchingShip && !menuHub.EnteringGame)
					menuHub.SkipToGameFade();
				break;
			}
		}
	}
}
