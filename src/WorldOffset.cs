/*
 * Drives a wandering tunnel bend. Each frame, Update advances two Perlin-noise timers at a rate
 * scaled by game speed. It turns the samples into X and Y offsets and clamps them to fixed limits.
 * GetOffset, GetAngleX and GetAngleY convert an object's depth into a fraction between 0 and 1.
 * They pass that fraction through the roundness curve and scale the result by a caller-supplied
 * maximum offset or angle. Activate zeroes the offsets and randomizes the timers, so each run
 * bends differently.
 */
using UnityEngine;

/// <summary>
/// Generates perlin noise for the x and y (optive other classes add z) for tunnel curves
/// </summary>
public class WorldOffset : MonoBehaviour
{
	/// <summary>
	/// These are the clamp limits for the offsets. The angle getters also use them to turn an
	/// offset into a fraction of the full tilt.
	/// </summary>
	private static float 	MAX_OFFSET_X 			= 650f;
	private static float	MAX_OFFSET_Y			= 700f;

	/// <summary>
	/// These are the tilts, in degrees, reached when the offset equals its clamp limit.
	/// </summary>
	private static float	MAX_ANGLE_X				= 45f;
	private static float	MAX_ANGLE_Y				= 65f;

	[SerializeField]
	private AnimationCurve	curveTunnelRoundness;

	private static float 	TUNNEL_CURVE_WIDTH		= 950;
	private static float	TUNNEL_CURVE_HEIGHT		= 950;
	private static float 	TUNNEL_NOISE_WAVELENGTH = 0.1f;

	// Timers
	private float m_PerlinTimerX;
	private float m_PerlinTimerY;

	// Offsets
	private float m_OffsetX;
	private float m_OffsetY;

	//==================================================================================================
	// GETTERS/SETTERS
	//==================================================================================================
	public float OffsetX 
	{
		get { return m_OffsetX; }
	}

	public float OffsetY
	{
		get { return m_OffsetY; }
	}

	
   	//==================================================================================================
    // PUBLIC METHODS
    //==================================================================================================
    public void Activate()
	{
		m_OffsetX = 0;
		m_OffsetY = 0;

		SetPerlinTimers();
	}

	//==================================================================================================
	// MONOBEHAVIOUR METHODS
	//==================================================================================================
	private void Update()
	{
		if(!CanUpdate())
		{
			return;
		}

		// Increment the timer's based on our speed
		float speedPercent =  Game.SpeedManager.SpeedPercentage ;
		
		// Both timers advance at the same rate. Example: at a speed percentage of 1 and 60 frames
		// per second, each gains about 0.083 per frame, and the noise input gains a tenth of that.
		m_PerlinTimerX += Time.deltaTime * speedPercent * 5;
		m_PerlinTimerY += Time.deltaTime * speedPercent * 5;

		// Scaling by 950 can produce values past the clamp limits, which the checks below cut
		// back.
		m_OffsetX = TUNNEL_CURVE_WIDTH * PerlinNoise.PerlinNoise1D(m_PerlinTimerX * TUNNEL_NOISE_WAVELENGTH);
		
		m_OffsetY = TUNNEL_CURVE_HEIGHT * PerlinNoise.PerlinNoise1D(m_PerlinTimerY * TUNNEL_NOISE_WAVELENGTH);

		if(m_OffsetX > MAX_OFFSET_X)
			m_OffsetX = MAX_OFFSET_X;
		else if(m_OffsetX < -MAX_OFFSET_X)
			m_OffsetX = -MAX_OFFSET_X;

		if(m_OffsetY > MAX_OFFSET_Y)
			m_OffsetY = MAX_OFFSET_Y;
		else if(m_OffsetY < -MAX_OFFSET_Y)
			m_OffsetY = -MAX_OFFSET_Y;
	}

	//======================================================================================================
	// INTERFACE METHODS
	//======================================================================================================	
	public float GetOffset(float startPosZ, float currentPosZ, float maxOffset)
	{
		// Determine how close we are to the front of the world, which would be our starting position for curves.
		float distance = startPosZ - currentPosZ;
		// The cap keeps the fraction at or below 1 once the object passes depth 0. Example: with
		// startPosZ 1000, z 250 gives 0.75, and z -200 is capped to 1. The value of startPosZ must
		// not be zero, or the fraction is not a finite number.
		if(distance > startPosZ)
		{
			distance = startPosZ;
		}

		float percent = distance / startPosZ;

        // evaluate the roundness curve and scale it by the maximum offset
        float pixelValue = curveTunnelRoundness.Evaluate(percent);
		float offset = pixelValue * maxOffset;

		return offset;
	}

    public float GetAngleX(float startPosZ, float currentPosZ, float maxOffset)
    {
        float distance = startPosZ - currentPosZ;
        if(distance > startPosZ)
        {
            distance = startPosZ;
        }
        float percent = distance / startPosZ;
        float pixelValue = curveTunnelRoundness.Evaluate(percent);
        // Example: a maxOffset of 350, half the 700 Y limit, allows up to 22.5 degrees. Callers
        // therefore pass the Y offset here.
        float maxAngle = (maxOffset / MAX_OFFSET_Y) * MAX_ANGLE_X;
        float offset = pixelValue * maxAngle;
        return offset;
    }

    public float GetAngleY(float startPosZ, float currentPosZ, float maxOffset)
    {
        float distance = startPosZ - currentPosZ;
        if(distance > startPosZ)
        {
            distance = startPosZ;
        }
        float percent = distance / startPosZ;
        float pixelValue = curveTunnelRoundness.Evaluate(percent);
        // Example: a maxOffset of 325, half the 650 X limit, allows up to 32.5 degrees.
        float maxAngle = (maxOffset / MAX_OFFSET_X) * MAX_ANGLE_Y;
        float offset = pixelValue * maxAngle;
        return offset;
    }

    //======================================================================================================
	// PRIVATE METHODS
	//======================================================================================================
    private void SetPerlinTimers()
	{
		// Separate random starting points keep the X and Y curves from moving in step.
		m_PerlinTimerX 	= UnityEngine.Random.Range(0f, 9999f);
		m_PerlinTimerY 	= UnityEngine.Random.Range(0f, 9999f);
	}

	private bool CanUpdate()
	{
		// Nothing updates during the intro or before the game exists, so the offsets keep their
		// last values.
		if(Game.Instance == null || Game.Intro)
		{
			return false;
		}

		// nothing to update, it maybe dying
		if(Game.TunnelSegments.ActiveTunnelPieceCount==0 && Game.TunnelSegments.ActivePathMarkerCount==0)
		{
			return false;
		}

		return true;
	}
}
