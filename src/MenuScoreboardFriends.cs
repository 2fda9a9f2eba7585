/*
 * Marks itself initialized once positioned and shared assets are ready, with no other setup.
 */
using UnityEngine;

public class MenuScoreboardFriends : MenuBase {
	
	protected override void Update() {
		if (m_Positioned && !m_Initialized && menuHub.SharedAssets.Initialized) {
			m_Initialized = true;
		}
		base.Update();
	}
}
