/*
 * Play menu with no deferred setup, marked initialized right after the base start.
 */
using UnityEngine;

public class MenuPlay : MenuBase {
	
	protected override void Start () {
		base.Start();
		m_Initialized = true;
	}
}
