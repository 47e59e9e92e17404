/*
 * Spins the wheel at constant speed toward a target angle and stops exactly on it. The target is
 * fixed at construction from targetType: the offset itself, the spin result's final angle, a
 * configured angle, or the wheel's angle at the first Update. Each Update returns the signed
 * degrees for this frame. Once the minimum duration no longer leaves room for a full-speed run, it
 * also watches for the frame that reaches the target.
 */
using UnityEngine;
using System.Collections.Generic;
using System;




public class WheelAnimRotateToTarget : WheelAnimation
{
	protected static readonly string Target_Type_Key		= "targetType";
	protected static readonly string Target_Value_Key		= "targetValue";
	protected static readonly string Rotation_Offset_Key	= "rotationOffset";

	protected float m_fRotationTarget;	
	protected bool m_bComplete;
	protected bool m_bUseCurrentAsTarget;
	protected float m_fRotationToTarget;
	protected int m_iTimeToTargetAtFullSpeed;
	protected float m_fRotationOffset;
	protected long m_lMinDuration = 1000;
	protected bool m_bFirstUpdate = true;

	public WheelAnimRotateToTarget(Dictionary<string,object> config, BigSpinResult result)
	{
		if (config != null)
		{
            // A minimum: completion is not checked until the time left is shorter than a
            // full-speed run to the target.
            m_lMinDuration = ConvertObjectToType<long>(config.ContainsKey(WheelAnimation.Duration_Key) ? config[WheelAnimation.Duration_Key] : null, m_lMinDuration);
			Init(config);
			InitTarget(config, result);
		}
	}

	public override bool Complete()
	{
		return m_bComplete;
	}
	
	public override float Update(int deltaT, float curRotation)
	{
		if (m_bFirstUpdate)
		{
			if (m_bUseCurrentAsTarget)
			{
				// For "current", the offset stored as the target is added to the angle seen on the
				// first frame.
				m_fRotationTarget = OffsetRotation(curRotation, m_fRotationTarget);
			}
		}
		m_iTime += deltaT;

		m_fRotationToTarget = GetRotationToTarget(curRotation);
		m_iTimeToTargetAtFullSpeed = DurationAtFullSpeed(m_fRotationToTarget);
		m_bFirstUpdate = false;
		
		// Example at 720 degrees per second and 1000 ms: 90° to go takes 125 ms, so the check
		// starts once more than 875 ms have elapsed.
		if (m_iTimeToTargetAtFullSpeed > (m_lMinDuration - m_iTime))
		{
			return GetSpeedRemaining(m_fRotationToTarget, deltaT);
		}
		else
		{
			return m_fSpeed * GetFrameScalar(deltaT);
		}
	}


	protected virtual float GetSpeedRemaining(float rotationToTarget, int deltaT)
	{
		// When the target is closer than one full-speed step, the last step covers just the gap,
		// signed by direction, and the animation completes.
		if (rotationToTarget < Math.Abs(m_fSpeed * GetFrameScalar(deltaT)))
		{
			m_bComplete = true;
			return GetDirectionScalar() * rotationToTarget;
		}
		else
		{
			return m_fSpeed * GetFrameScalar(deltaT);
		}
	}
	

	protected void InitTarget(Dictionary<string, object> config, BigSpinResult result)
	{
		// rotationOffset and targetType must both be present, since a missing key throws. A value
		// of the wrong boxed type falls back to 0 or an empty string.
		m_fRotationOffset = (float)ConvertObjectToType<double>(config[Rotation_Offset_Key], 0);
		string successDestinationType = ConvertObjectToType<string>(config[Target_Type_Key], string.Empty);

		// Unrecognised or empty types fall to "begin".
		switch (successDestinationType.ToLower())
		{
			case "begin":
			default:
				m_fRotationTarget = m_fRotationOffset;
				break;

			case "end":
				m_fRotationTarget = OffsetRotation(result.FinalRotation, m_fRotationOffset);
				break;

			case "degrees":
				// Rotation must be the absolute degree orientation for the wheel once it's finished spinning
				float orientationDegrees = (float)ConvertObjectToType<double>(config[Target_Value_Key], 0);
				m_fRotationTarget = OffsetRotation(orientationDegrees, m_fRotationOffset);
				break;

			case "current":
				m_bUseCurrentAsTarget = true;
				m_fRotationTarget = m_fRotationOffset;
				break;
		}
	}

	/// <summary>
	/// Wraps once into range: 350 + 20 = 370 becomes 10, and -30 becomes 330. Exactly 360 is left
	/// as is.
	/// </summary>
	protected float OffsetRotation(float rotation, float offset)
	{
		float newRotation = rotation + offset;
		if (newRotation > 360)
		{
			newRotation -= 360;
		}
		else if(newRotation < 0)
		{
			newRotation += 360;
		}
		return newRotation;
	}

	protected int DurationAtFullSpeed(float rotationToTarget)
	{
		// Milliseconds needed at full speed: 360° at 720 degrees per second is 500 ms.
		return (int)((rotationToTarget / m_fSpeed) * 1000.0f);
	}


	protected float GetRotationToTarget(float curRotation)
	{
		if (m_bClockwise)
		{
			return GetClockwiseRotation(curRotation, m_fRotationTarget);
		}
		else
		{
			return GetCounterClockwiseRotation(curRotation, m_fRotationTarget);
		}
	}

	float GetClockwiseRotation(float fFrom, float fTo)
	{
		// Distance measured in the increasing-angle direction: from 300 to 30 gives 360 - 300 + 30
		// = 90. Equal angles give a full 360.
		if (fTo > fFrom)
		{
			return fTo - fFrom;
		}
		else
		{
			return 360 - fFrom + fTo;
		}
	}

	float GetCounterClockwiseRotation(float fFrom, float fTo)
	{
		// Counter-clockwise distance is the increasing-angle distance with the two ends swapped.
		return GetClockwiseRotation(fTo, fFrom);
	}

}
