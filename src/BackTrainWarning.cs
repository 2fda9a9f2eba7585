/*
 * Sweeps a warning icon from a start point to an end point over and over, in three phases that get
 * faster, then hides it. Init stores the icon and the path and sizes the per-phase arrays from
 * waves. Activate fills those arrays and shows the icon. Update moves the icon only while m_Active
 * is set, and calls NextState when a phase has used up its sweeps.
 */
using UnityEngine;

public class BackTrainWarning : MonoBehaviour
{
    private enum EState
    {
        Slow = 0,
        Normal = 1,
        Fast = 2,
        Idle = 3,
    }

    public bool Active
    {
        get { return m_Active; }
    }

    [SerializeField]
    private int[] waves;

    #region Private
    private GameObject m_Icon;
    private Vector3 m_StartPos;
    private Vector3 m_EndPos;
    private float[] m_MoveTimes;
    private float m_MoveTimer;
    private EState m_State;
    private int[] m_IconCounts;
    private bool m_Active;
    #endregion

    public void Init( GameObject icon, Vector3 startPos, Vector3 endPos )
    {
        m_Icon = icon;
        m_Icon.layer = LayerUtils.LAYER_ID_HIDDEN;
        m_StartPos = startPos;
        m_EndPos = endPos;

        int waveCount = waves.Length;

        m_MoveTimes = new float[waveCount];
        m_IconCounts = new int[waveCount];
        m_State = EState.Idle;
        m_Active = false;
    }

    public void Activate( float duration )
    {
        float oneThird = duration / 3f;

        for ( int i = 0; i < m_MoveTimes.Length; i++ )
        {
            // Each phase gets one third of duration, split over waves[i] sweeps. For example,
            // duration 6 with waves {1, 2, 4} gives sweeps of 2, 1 and 0.5 seconds, so each later
            // phase moves faster.
            m_MoveTimes[i] = oneThird / waves[i];
            m_IconCounts[i] = waves[i];
        }

        m_Icon.layer = LayerUtils.LAYER_ID_DEFAULT;
        NextState();
    }

    private void Update()
    {
        if ( !m_Active )
        {
            return;
        }

        // Slow, Normal and Fast are 0, 1 and 2, so the state doubles as the index into the
        // waves-sized arrays. Idle is never indexed, because m_Active is false while Idle.
        int index = (int)m_State;

        float moveTime = m_MoveTimes[index];

        if ( m_MoveTimer < moveTime )
        {
            float timeScale = Game.SpeedManager.SpeedPercentage;

            m_MoveTimer += Time.deltaTime * timeScale;

            if ( m_MoveTimer > moveTime )
            {
                m_MoveTimer = moveTime;
            }

            float percent = m_MoveTimer / moveTime;

            m_Icon.transform.position = Vector3.Lerp( m_StartPos, m_EndPos, percent );
        }
        else
        {
            m_MoveTimer = 0f;

            m_Icon.transform.position = m_StartPos;

            m_IconCounts[index]--;
            // NextState presets the timer to moveTime, so the first frame of a phase lands in this
            // branch and spends one count without a sweep. Reaching -1 therefore happens after
            // exactly waves[i] full sweeps.
            if ( m_IconCounts[index] == -1 )
            {
                NextState();
            }
        }
    }

    private void NextState()
    {
        switch ( m_State )
        {
            case EState.Idle:
                m_State = EState.Slow;
                m_Active = true;
                break;
            case EState.Slow:
                m_State = EState.Normal;
                break;
            case EState.Normal:
                m_State = EState.Fast;
                break;
            case EState.Fast:
                m_Icon.layer = LayerUtils.LAYER_ID_HIDDEN;
                m_State = EState.Idle;
                m_Active = false;
                break;
        }

        if ( m_State != EState.Idle )
        {
            int index = (int)m_State;
            m_MoveTimer = m_MoveTimes[index];
        }
    }
}
