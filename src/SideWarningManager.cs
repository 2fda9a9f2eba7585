/*
 * Keeps a fixed pool of warning faders for each side of the screen. Init builds the pools from the
 * four prefabs and records the four anchor transforms. ShowWarning takes the first inactive fader
 * in the chosen side's pool, moves it to that side's anchor, lengthens its duration and activates
 * it. Clear destroys every pooled object and drops the pools, so Init must run again before the
 * next ShowWarning. Pools are indexed by casting the enum value to int, so the enum's values must
 * run from zero without gaps.
 */
using UnityEngine;

public class SideWarningManager : MonoBehaviour
{
	[SerializeField] GameObject leftWarningPrefab;
	[SerializeField] GameObject rightWarningPrefab;
	[SerializeField] GameObject upWarningPrefab;
	[SerializeField] GameObject downWarningPrefab;
	[SerializeField] GameObject leftWarningPos;
	[SerializeField] GameObject rightWarningPos;
	[SerializeField] GameObject upWarningPos;
	[SerializeField] GameObject downWarningPos;

	/// <summary>
	/// Size of each side's pool. With zero, every pool is empty and ShowWarning always returns
	/// null.
	/// </summary>
	[SerializeField] int warningCount = 0;
	/// <summary>
	/// The outer index is the side (enum value as int) and the inner index is the pool slot. This
	/// is null before Init and after Clear.
	/// </summary>
	WarningFader[][] m_SideWarnings = null;
	Transform m_UpWarningTransform;
	Transform m_DownWarningTransform;
	Transform m_LeftWarningTransform;
	Transform m_RightWarningTransform;

	public void Init()
	{
		// One pool per ESideWarningPosition value, each with its faders and an anchor transform.
		m_SideWarnings = new WarningFader[System.Enum.GetValues( typeof( ESideWarningPosition ) ).Length][];

		for ( int i = 0; i < m_SideWarnings.Length; i++ )
		{
			m_SideWarnings[i] = new WarningFader[warningCount];
			// Relies on index i matching the enum's underlying value.
			ESideWarningPosition loop_position = (ESideWarningPosition) i;
			switch( loop_position )
			{
			case ESideWarningPosition.Left:  m_LeftWarningTransform  = leftWarningPos.transform;  break;
			case ESideWarningPosition.Right: m_RightWarningTransform = rightWarningPos.transform; break;
			case ESideWarningPosition.Up:    m_UpWarningTransform    = upWarningPos.transform;    break;
			case ESideWarningPosition.Down:  m_DownWarningTransform  = downWarningPos.transform;  break;
			}

			for ( int i2 = 0; i2 < warningCount; i2++ )
			{
				GameObject warning_object = null;
				switch( loop_position )
				{
				case ESideWarningPosition.Up:    warning_object = (GameObject) Instantiate( upWarningPrefab    ); break;
				case ESideWarningPosition.Down:  warning_object = (GameObject) Instantiate( downWarningPrefab  ); break;
				case ESideWarningPosition.Left:  warning_object = (GameObject) Instantiate( leftWarningPrefab  ); break;
				case ESideWarningPosition.Right: warning_object = (GameObject) Instantiate( rightWarningPrefab ); break;
				}
				// If the side matches none of the cases, its slot is left null.
				if ( warning_object != null )
				{
					WarningFader warning_fader = warning_object.GetComponent<WarningFader>();
					warning_fader.Init();
					m_SideWarnings[i][i2] = warning_fader;
				}
			}
		}
	}

	public void Clear()
	{
		if ( m_SideWarnings != null )
		{
			for ( int side_index = 0; side_index < m_SideWarnings.Length; side_index++ )
			{
				for ( int warning_index = 0; warning_index < m_SideWarnings[side_index].Length; warning_index++ )
				{
					Destroy( m_SideWarnings[side_index][warning_index].gameObject );
				}
			}
		}
		m_SideWarnings = null;
	}

	public WarningFader ShowWarning( ESideWarningPosition position, float duration )
	{
		WarningFader warning = null;

		int side_index = (int) position;
		// A fader counts as free while its GameObject is inactive; the first free one found is
		// reused.
		for ( int warning_index = 0; warning_index < m_SideWarnings[side_index].Length; warning_index++ )
		{
			if ( !m_SideWarnings[side_index][warning_index].gameObject.activeSelf )
			{
				warning = m_SideWarnings[side_index][warning_index];
				break;
			}
		}

		if ( warning != null )
		{
			switch ( position )
			{
			case ESideWarningPosition.Up:    warning.gameObject.transform.position = m_UpWarningTransform.position;    break;
			case ESideWarningPosition.Down:  warning.gameObject.transform.position = m_DownWarningTransform.position;  break;
			case ESideWarningPosition.Left:  warning.gameObject.transform.position = m_LeftWarningTransform.position;  break;
			case ESideWarningPosition.Right: warning.gameObject.transform.position = m_RightWarningTransform.position; break;
			}
			// Adds 0.3 seconds, so a requested 2 s becomes a Duration of 2.3 s.
			duration += 0.3f;
			warning.Duration = duration;
			warning.Activate();
		}
		else
		{
			Debug.Log("no warning");
		}

		// Null when every fader on that side is already active.
		return warning;
	}
}
