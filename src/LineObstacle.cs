/*
 * Moves a line obstacle along its approach curve only, then pushes each item forward by its index
 * times a spacing so items in a line sit apart.
 */
using UnityEngine;

public class LineObstacle : ObstacleScript
{
	[SerializeField] protected AnimationCurve approachCurve;
	[SerializeField] protected float lineItemMargin; 


	protected int m_LineIndex;


	protected override void SetCurves()
	{
		m_SelectedCurveX = null;
		m_SelectedCurveY = null;
		m_SelectedCurveZ = approachCurve;
	}
	
	protected override void UpdateCurves(bool advance)
	{
		base.UpdateCurves(advance);

		float margin = lineItemMargin;
		if (m_Type == EObstacleType.Orb)
		{
			margin = DifficultyData.MinOrbDistance;
		}

		// Index 2 with a spacing of 5 sits 10 units further along z.
		m_MyTransform.localPosition += m_LineIndex * margin * Vector3.forward;
	}


	public void SetLineIndex(int lineIndex)
	{
		m_LineIndex = lineIndex;
	}
}
