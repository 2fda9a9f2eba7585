using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Start.SceneBuilder;

namespace Start
{
	/// <summary>Editor values for the run's jobs: shooting, slicing, hazards, orbs, pickups, crates, consumables, stages, missions, the queen's swoop.</summary>
	public static partial class Scenes
	{
		static partial void RunValues(Dictionary<string, object> v)
		{
			// The copter thief comes up from behind the ship and flies off ahead (it is removed past z 1380);
			// the bubble it drops drifts back towards the ship from where it was freed.
			v["CopterThief.curveZ"] = C(0f, -70f, 2f, 300f, 6f, 450f, 8f, 1400f);
			v["Pickup.curveZ"] = Lin(0f, 0f, 6f, -900f);
			// Crates are collected like orbs, by flying into them (the magnet pulls them too): collectables, not obstacles.
			v["PrefabPickups.cratePrefabs"] = (Func<SceneBuilder, Component, object>)((b, o) => new[] { "Orbs", "Cubes" }.Select(t => b.Build("crate" + t, "Crate", null, true,
				new[] { "tag=collectable", "layer=collectable", "box=5,5,5", "clips=crate_idle", "ObstacleScript.m_Type=Crate", "Crate.crateType=" + t })).ToArray());
			// A collected consumable's icon flies to its HUD slot (or to the ship when the stock is full) in half a second.
			v["SpriteTransition.transitionTime"] = 0.5f;

			// Interceptors and chasers: each approach curve is a whole flight (one is picked at random), from behind the ship to
			// a hover ahead of it; an interceptor hovers through its charge and shot (enter 1.5 s, charge 1 s, shoot 1 s), then
			// drops back past the ship. Side curves 1/2/3 bring it to the middle, right and left lane (its position).
			for (int i = 1; i <= 3; i++)
			{
				float z = 40f + 20f * i, x = i == 1 ? 0f : i == 2 ? 9.95f : -9.95f;
				v["Interceptor.approachCurve" + i] = C(0f, -60f, 1.5f, z, 3.5f, z, 5f, -300f);
				v["Interceptor.leftSideCurve" + i] = Lin(0f, -40f, 1.5f, x);
				v["Interceptor.rightSideCurve" + i] = Lin(0f, 40f, 1.5f, x);
				v["Chaser.approachCurve" + i] = Lin(0f, -60f, 1.5f, z - 20f);
			}
			// Back trains come from behind the ship, pass it and run on ahead until they dive off the track.
			AnimationCurve front = Lin(0f, 600f, 6f, -300f), back = Lin(0f, -300f, 6f, 900f);
			v["Train.approachCurve"] = (Func<SceneBuilder, Component, object>)((b, o) => o.name.StartsWith("prefabReverse") ? back : front);
			v["Train.descendStartTimeReverse"] = 4f;
			AnimationCurve fall = Lin(0f, 40f, 1f, 0f), dive = Lin(0f, 0f, 1f, -60f);
			v["Train.descendCurve"] = (Func<SceneBuilder, Component, object>)((b, o) => o.name.StartsWith("prefabReverse") ? dive : fall);
			v["Train.reverseTrainGoalY"] = -50f;
			// A chaser strikes down its attack lane to the ground under the track (a wide collider on the background layer).
			v["Chaser.endPointLayer"] = (Func<SceneBuilder, Component, object>)((b, o) =>
			{
				if (GameObject.Find("ChaserEndPoint") == null)
				{
					GameObject g = new GameObject("ChaserEndPoint");
					g.layer = LayerMask.NameToLayer("background");
					g.transform.position = new Vector3(0f, -20f, 0f);
					g.AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 4000f);
				}
				return (LayerMask)(1 << LayerMask.NameToLayer("background"));
			});
		}
	}
}
