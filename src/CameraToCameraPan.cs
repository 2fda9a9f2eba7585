using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pans a camera to the pose of another camera, or by a given position and rotation change, over
/// a time. Several cameras can pan at once; a new pan of the same camera replaces its old one.
/// PositionChange and RotationChange hold the deltas of the last pan started, so a second camera
/// can follow by the same amounts.
/// </summary>
public class CameraToCameraPan : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; later instances leave it in place.
	/// </summary>
	private static CameraToCameraPan use;

	public static CameraToCameraPan Use
	{
		get { return use; }
	}

	private class Pan
	{
		public Transform mover;
		public Vector3 startPosition;
		public Vector3 goalPosition;
		public Quaternion startRotation;
		public Quaternion goalRotation;
		public float time;
		public float timer;
	}

	private List<Pan> m_Pans = new List<Pan>();
	private Vector3 m_PositionChange;
	private Vector3 m_RotationChange;

	public Vector3 PositionChange
	{
		get { return m_PositionChange; }
	}

	public Vector3 RotationChange
	{
		get { return m_RotationChange; }
	}

	private void Awake()
	{
		if (use)
		{
			return;
		}
		use = this;
	}

	private void Update()
	{
		for (int i = m_Pans.Count - 1; i >= 0; i--)
		{
			Pan pan = m_Pans[i];
			if (pan.mover == null)
			{
				m_Pans.RemoveAt(i);
				continue;
			}

			pan.timer += Time.deltaTime;
			float t = pan.time > 0f ? Mathf.Min(pan.timer / pan.time, 1f) : 1f;
			pan.mover.position = Vector3.Lerp(pan.startPosition, pan.goalPosition, t);
			pan.mover.rotation = Quaternion.Slerp(pan.startRotation, pan.goalRotation, t);

			if (t >= 1f)
			{
				m_Pans.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Pans mover to target's position and rotation over time seconds.
	/// </summary>
	public void StartCameraPan(Camera mover, Camera target, float time)
	{
		Transform moverTransform = mover.transform;
		Transform targetTransform = target.transform;

		m_PositionChange = targetTransform.position - moverTransform.position;
		m_RotationChange = targetTransform.rotation.eulerAngles - moverTransform.rotation.eulerAngles;
		// Shortest way round: -350 degrees becomes +10.
		m_RotationChange.x = Mathf.DeltaAngle(0f, m_RotationChange.x);
		m_RotationChange.y = Mathf.DeltaAngle(0f, m_RotationChange.y);
		m_RotationChange.z = Mathf.DeltaAngle(0f, m_RotationChange.z);

		AddPan(moverTransform, targetTransform.position, targetTransform.rotation, time);
	}

	/// <summary>
	/// Pans mover by positionChange and rotationChange (Euler degrees) over time seconds.
	/// </summary>
	public void StartCameraPan(Camera mover, Vector3 positionChange, Vector3 rotationChange, float time)
	{
		Transform moverTransform = mover.transform;

		m_PositionChange = positionChange;
		m_RotationChange = rotationChange;

		Quaternion goalRotation = Quaternion.Euler(moverTransform.rotation.eulerAngles + rotationChange);
		AddPan(moverTransform, moverTransform.position + positionChange, goalRotation, time);
	}

	private void AddPan(Transform mover, Vector3 goalPosition, Quaternion goalRotation, float time)
	{
		for (int i = m_Pans.Count - 1; i >= 0; i--)
		{
			if (m_Pans[i].mover == mover)
			{
				m_Pans.RemoveAt(i);
			}
		}

		Pan pan = new Pan();
		pan.mover = mover;
		pan.startPosition = mover.position;
		pan.goalPosition = goalPosition;
		pan.startRotation = mover.rotation;
		pan.goalRotation = goalRotation;
		pan.time = time;
		pan.timer = 0f;
		m_Pans.Add(pan);
	}
}
