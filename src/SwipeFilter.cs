using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-game touch control: a horizontal swipe moves the ship one lane, a vertical swipe whose trail
/// crosses the first active pillar slices it, and a tap (handled by the base) picks targets.
/// </summary>
public class SwipeFilter : TouchControlScript
{
	#region Serialized
	/// <summary>
	/// Half-width of the band around a pillar's projected centre that a trail point must enter, as
	/// a fraction of the screen height (horizontal pillars) or width (vertical pillars).
	/// </summary>
	[SerializeField]
	private float sliceMargin = 0.08f;
	#endregion

	#region Member data
	private Vector3 m_ScreenVector;
	#endregion

	#region TouchControlScript
	/// <summary>
	/// Slices the pillar under this trail point once per touch, if it is the one that may be cut
	/// now; the pillar then explodes its weak point after its short auto-destroy delay.
	/// </summary>
	protected override void CheckPillarCollision(Point point, int index)
	{
		if (m_PillarFound[index])
		{
			return;
		}

		Pillar pillar = GetCollisionPillar(point, index);
		if (pillar == null || !Game.EnemyManager.IsValidPillarToSlice(pillar))
		{
			return;
		}

		m_PillarFound[index] = true;
		m_CollisionPillar[index] = pillar;
		pillar.SetAutoDestroy(false);

		ParticleSystem swipeEffect = Game.PrefabTouchEffects.GetSwipeEffect();
		if (swipeEffect != null)
		{
			m_TempVector.x = (float)point.X;
			m_TempVector.y = (float)point.Y;
			m_TempVector.z = 1f;
			swipeEffect.gameObject.transform.position = m_MenuCamera.ScreenToWorldPoint(m_TempVector);
			swipeEffect.gameObject.SetActive(true);
			swipeEffect.Play();
		}
	}

	/// <summary>
	/// The active pillar whose projected centre line is within the slice band of the screen
	/// point, or null. Horizontal pillars are matched on y, vertical ones on x.
	/// </summary>
	protected override Pillar GetCollisionPillar(Point point, int index)
	{
		List<Pillar> pillars = Game.EnemyManager.ActivePillars;

		for (int i = 0; i < pillars.Count; i++)
		{
			Pillar pillar = pillars[i];
			if (pillar == null || !pillar.gameObject.activeSelf)
			{
				continue;
			}

			m_ScreenVector = m_SceneCamera.WorldToScreenPoint(pillar.gameObject.transform.position);
			// Behind the camera.
			if (m_ScreenVector.z <= 0f)
			{
				continue;
			}

			bool vertical = pillar.PillarType >= EPillarType.VerticalFirst;
			float distance = vertical ? Mathf.Abs((float)point.X - m_ScreenVector.x) : Mathf.Abs((float)point.Y - m_ScreenVector.y);
			float margin = sliceMargin * (vertical ? Screen.width : Screen.height);

			if (distance <= margin)
			{
				return pillar;
			}
		}

		return null;
	}

	/// <summary>
	/// Runs when a finger that picked a direction lifts. Lanes already changed when the direction
	/// was chosen and slices happen along the trail, so only the slice record is cleared.
	/// </summary>
	protected override void CheckSwipe(int index)
	{
		m_CollisionPillar[index] = null;
	}

	protected override void SwipeLeft()
	{
		Game.PlayerManager.Player.NextLaneToLeft();
	}

	protected override void SwipeRight()
	{
		Game.PlayerManager.Player.NextLaneToRight();
	}

	// A vertical swipe acts only through its slice trail (CheckPillarCollision), and the per-frame
	// deltas have no use in game: lanes change in whole steps.
	protected override void SwipeUp()
	{
	}

	protected override void SwipeDown()
	{
	}

	protected override void DeltaX(float deltaX)
	{
	}

	protected override void DeltaY(float deltaY)
	{
	}

	protected override void StopDeltaX()
	{
	}

	protected override void StopDeltaY()
	{
	}
	#endregion
}
