/*
 * Reports itself initialized once positioned and the hub's shared assets are ready.
 */
using UnityEngine;

public class MenuHangar : MenuBase 
{
    protected override void Update()
    {
        if (m_Positioned && !m_Initialized && menuHub.SharedAssets.Initialized)
        {
            m_Initialized = true;
        }

        base.Update();
    }
}
