// Stands in for the iTween tweening library: ShakePosition shakes an object for a time and leaves it where it was; the sample scripts' MoveBy/RotateBy/Hash are accepted but not animated.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	private static readonly System.Random s_Random = new System.Random(1);

	private Vector3 m_Amount;
	private float m_Time;
	private float m_Left;
	private Vector3 m_Offset;

	// Shakes by up to amount on each axis, fading out over time seconds (game time); a new shake on the same object replaces the running one.
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		iTween tween = target.GetComponent<iTween>();
		if (tween == null)
		{
			tween = target.AddComponent<iTween>();
		}
		tween.m_Amount = amount;
		tween.m_Time = time;
		tween.m_Left = time;
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	// Only the shake's own offset is added and taken back, so other movement of the object is kept.
	private void Update()
	{
		Vector3 offset = Vector3.zero;
		if (m_Left > 0f)
		{
			m_Left -= Time.deltaTime;
			float fade = Mathf.Clamp01(m_Left / m_Time);
			offset = new Vector3(Shake(m_Amount.x), Shake(m_Amount.y), Shake(m_Amount.z)) * fade;
		}
		transform.localPosition += offset - m_Offset;
		m_Offset = offset;
	}

	private static float Shake(float amount)
	{
		return ((float)s_Random.NextDouble() * 2f - 1f) * amount;
	}
}
