using System;
using System.Collections.Generic;
using UnityEngine;
using static Start.SceneBuilder;

namespace Start
{
	/// <summary>"InGame" editor values for the end of a run: death, continue, Game Over chain, pause, exit, retry, feedback.</summary>
	public static partial class Scenes
	{
		static partial void EndOfRunValues(Dictionary<string, object> v)
		{
			// The ship's own collision script, which a crash disables and a new run or a continue enables again.
			v["PlayerScript.collisionScript"] = (Func<SceneBuilder, Component, object>)((b, o) => o.GetComponent<PlayerCollisionScript>());
			// The booster on sale from Game Over: its slot icons (named after the slot) and its two power lines.
			v["BuyConsumablePopUp.iconLookups"] = Lookups("PerkIconLookup", s_PerkIcons);
			v["PerkIconLookup.slotType"] = F((x, c) => c.name == "Plasma" || c.name == "Laser" ? EShipSlot.Weapon : Enum.Parse<EShipSlot>(c.name));
			v["PerkIconLookup.weaponType"] = F((x, c) => c.name == "Plasma" || c.name == "Laser" ? Enum.Parse<EWeaponType>(c.name) : EWeaponType.Max);
			v["PerkIconLookup.icon"] = SceneBuilder.Prefab("tk2dSprite");
			v["BuyConsumablePopUp.textPowerNow"] = SceneBuilder.Children(2, "tk2dTextMesh");
			v["BuyConsumablePopUp.textSysPowerNow"] = SceneBuilder.Children(2, "SysFontText");
			// The interceptor's shot: a ray that hits the ship (and the obstacles in its beam).
			int shot = (1 << LayerMask.NameToLayer("player")) | (1 << LayerMask.NameToLayer("obstacle"));
			v["Interceptor.bulletPrefab"] = Prefab("BulletScript, BulletCollisionScript", "body", "box=1,1,3", "BulletCollisionScript.owner=Enemy",
				"BulletCollisionScript.type=Interceptor", "BulletCollisionScript.collisionLayers=" + shot);
		}
	}
}
