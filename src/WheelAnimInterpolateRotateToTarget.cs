/*
 * A rotate-to-target animation that spins at a start speed and then eases toward a final speed, so
 * the wheel slows into its target. The constructor estimates, by summing simulated frames, how
 * many degrees the ease-out covers. Update runs at start speed until the distance left drops below
 * that estimate. After that it hands each frame to GetSpeedRemaining, which scales speed by the
 * chosen curve of progress and lands exactly on the target.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



public class WheelAnimInterpolateRotateToTarget : WheelAnimRotateToTarget
{
	private const string Interp_Type_Reverse_Linear = "linearEaseOut";
	private const string Interp_Type_Quadratic_Out = "quadraticEaseOut";
	private const string Interp_Type_Cubic_Out = "cubicEaseOut";

	/// <summary>
	/// Frame length in milliseconds assumed when estimating the ease distance.
	/// </summary>
	private static readonly int iEstimatedFrameLength = 19;
	private static readonly string Interpolation_Key = "interpolationType";

	float m_fInterpRotationDistance;
	float m_fPreviousProgress = -1;
	bool m_bEaseOut;
	float m_fNextRotation;
	float m_fRotationToTargetAtEaseStart;
	float m_fMinSpeedMult = 0.1f;
	float m_fMaxSpeedMult = 1.0f;
	protected float m_fSpeedFinal;
	protected float m_fSpeedInitial;
	protected float m_fSpeedDelta = 1.0f;

	WheelAnimation.InterpolationDelegate m_interpFunction;


	public WheelAnimInterpolateRotateToTarget(Dictionary<string, object> config, BigSpinResult result)
		: base(config, result)
	{
		// Chosen before CalculateInterpRotationDistance, which calls it for every simulated frame.
		m_interpFunction = GetInterpFunctionFromString(config.ContainsKey(Interpolation_Key) ? config[Interpolation_Key] : null);
		InterpInit(config);
		CalculateInterpRotationDistance();
	}

	protected void InterpInit(Dictionary<string, object> config)
	{
		if (config != null)
		{
			// Start speed falls back to the base speed (720 unless configured) and final speed to
			// 1. Both are kept as magnitudes; direction comes from the frame scalar.
			m_fSpeedInitial = (float)(Math.Abs(ConvertObjectToType<double>(config.ContainsKey(Speed_Initial_Key) ? config[Speed_Initial_Key] : null, m_fSpeed)));
			m_fSpeedFinal = (float)(Math.Abs(ConvertObjectToType<double>(config.ContainsKey(Speed_Final_Key) ? config[Speed_Final_Key] : null, 1)));
			m_fSpeedDelta = m_fSpeedFinal - m_fSpeedInitial;
		}
	}

	public override float Update(int deltaT, float curRotation)
	{
		if (m_bFirstUpdate)
		{
			if (m_bUseCurrentAsTarget)
			{
				m_fRotationTarget = OffsetRotation(curRotation, m_fRotationTarget);
			}

			m_bFirstUpdate = false;
		}

		m_iTime += deltaT;

		// Once easing starts, the animation never returns to constant speed.
		if (m_bEaseOut)
		{
			return GetSpeedRemaining(GetRotationToTarget(curRotation), deltaT);
		}
		else
		{
			m_fRotationToTarget = GetRotationToTarget(curRotation);
			// Easing begins on the first frame whose distance to the target is below the estimate,
			// and that distance becomes the denominator of progress.
			if (m_fInterpRotationDistance > m_fRotationToTarget)
			{
				m_bEaseOut = true;
				m_fRotationToTargetAtEaseStart = m_fRotationToTarget;
			}

			return m_fSpeedInitial * GetFrameScalar(deltaT);
		}

	}

	protected override float GetSpeedRemaining(float rotationToTarget, int deltaT)
	{
		// Progress runs from 0 to 1 as the distance left shrinks from its value at ease start.
		float progress = 1.0f - (rotationToTarget / m_fRotationToTargetAtEaseStart);

		// Progress falls when the measured distance to the target has grown since the last call;
		// the animation then completes by returning exactly the distance now left.
		if (m_fPreviousProgress > progress)
		{
			m_bComplete = true;
			return rotationToTarget * GetDirectionScalar();
		}
		else
		{
			m_fPreviousProgress = progress;
			// Speed is start plus delta times a capped multiplier. With 720 and 1 the delta is
			// -719, so linear progress 0.5 gives 720 - 359.5 = 360.5 degrees per second, signed by
			// direction.
			m_fNextRotation = (m_fSpeedInitial + m_interpFunction(m_fSpeedDelta, progress)) * GetFrameScalar(deltaT);

			// A step that would reach or pass the target is replaced by the exact remaining
			// distance.
			if (Math.Abs(m_fNextRotation) >= rotationToTarget)
			{
				m_bComplete = true;
				return rotationToTarget * GetDirectionScalar();
			}
			else
			{
				return m_fNextRotation;
			}
		}
	}

	private float ReverseLinearInterp( float speed, float progress )
	{
		return speed * CapSpeedMult(progress);
	}

	private float QuadraticOutInterp(float speed, float progress)
	{
		return speed * CapSpeedMult(progress*progress);
	}

	private float CubicOutInterp(float speed, float progress)
	{
		return speed * CapSpeedMult(progress * progress * progress);
	}

	/// <summary>
	/// Keeps the multiplier in [0.1, 1], so even at progress 0 the speed has moved a tenth of the
	/// way toward final.
	/// </summary>
	private float CapSpeedMult( float mult )
	{
		if( mult > m_fMaxSpeedMult ) { mult = m_fMaxSpeedMult; }
		else if ( mult < m_fMinSpeedMult ) { mult = m_fMinSpeedMult; }

		return mult;
	}

	/// <summary>
	/// Any value that is not one of the three known strings, null included, gives the linear curve.
	/// </summary>
	private WheelAnimation.InterpolationDelegate GetInterpFunctionFromString( object interpType )
	{
		if( interpType != null && interpType is string )
		{
			switch( interpType as string )
			{
				case Interp_Type_Cubic_Out:
					return CubicOutInterp;

				case Interp_Type_Quadratic_Out:
					return QuadraticOutInterp;

				case Interp_Type_Reverse_Linear:
				default:
					return ReverseLinearInterp;
			}
		}

		return ReverseLinearInterp;
	}

	private void CalculateInterpRotationDistance()
	{
		m_fInterpRotationDistance = 0.0f;
		// Integer division: 1000 ms gives 52 frames. Under 19 ms no frames are summed and the
		// distance stays 0.
		long iNumFrames = m_lMinDuration / iEstimatedFrameLength;
		long i;

		for (i = 0; i < iNumFrames; i++)
		{
			// Uses the same speed formula as GetSpeedRemaining, with progress i/frames, times one
			// frame's signed scalar.
			m_fInterpRotationDistance += (m_fSpeedInitial + m_interpFunction(m_fSpeedDelta, (float)i / (float)iNumFrames)) *
				GetFrameScalar(iEstimatedFrameLength);
		}

		// Frame scalars are negative when clockwise, so the sum is made positive before it is
		// compared with distances.
		m_fInterpRotationDistance = Math.Abs(m_fInterpRotationDistance);
	}
}
