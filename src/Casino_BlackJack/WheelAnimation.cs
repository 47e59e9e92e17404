/*
 * Builds and runs per-frame wheel spin animations from a config dictionary. WheelAnimFactory picks
 * a subclass by the config's "type" string. Each subclass reads its speed, direction and duration
 * through the shared WheelAnimation.Init and ConvertObjectToType. A caller passes each frame's
 * elapsed milliseconds and current rotation to Update, which returns the degrees to rotate this
 * frame (negative when clockwise), and polls Complete to know when to stop. Duration animations
 * finish on elapsed time; target animations finish once the remaining angle fits into one frame's
 * step, and the interpolating one switches to an easing curve near the target.
 */
using System;
using System.Collections.Generic;

namespace Casino_BlackJack
{
	public class WheelAnimFactory
	{
		/// <summary>
		/// Returns null for an unrecognized or non-string type. Only the two target-based
		/// animations use result, to aim at its final rotation. The "type" key must be present in
		/// config, because the indexer is read directly.
		/// </summary>
		public static WheelAnimation CreateAnim(Dictionary<string, object> config, DailySpinResult result)
		{
			switch(config["type"] as string)
			{
				case "interpolateRotateForDuration":
					return new WheelAnimInterpolateRotateForDuration(config);
				case "rotateForDuration":
					return new WheelAnimRotateForDuration(config);
				case "rotateToTarget":
					return new WheelAnimRotateToTarget(config, result);
				case "interpolateRotateToTarget":
					return new WheelAnimInterpolateRotateToTarget(config, result);
				default:
					return null;
			}
		}
	}
	
	/// <summary>
	/// Spins for a fixed number of milliseconds, with speed scaled each frame by an easing curve of
	/// elapsed progress and the multiplier clamped to the range 0.01 to 1.
	/// </summary>
	public class WheelAnimInterpolateRotateForDuration : WheelAnimation
	{
		protected static readonly string Interpolation_Key = "interpolationType";
		
		private const string Interp_Type_Linear = "linearEaseIn";
		
		private const string Interp_Type_Reverse_Linear = "linearEaseOut";
		
		private const string Interp_Type_Quad_Ease_In = "quadraticEaseIn";
		
		private const string Interp_Type_Quad_Ease_Out = "quadraticEaseOut";
		
		private const string Interp_Type_Cubic_Ease_In = "cubicEaseIn";
		
		private const string Interp_Type_Cubic_Ease_Out = "cubicEaseOut";
		
		private WheelAnimation.InterpolationDelegate m_interpFunction;
		
		/// <summary>
		/// Kept as 1000 ms when config holds no boxed long under "duration".
		/// </summary>
		private long m_lDuration = 1000;
		
		/// <summary>
		/// Floor for the curve multiplier, so the wheel keeps moving at 1% or more of its speed
		/// even where a curve reaches zero.
		/// </summary>
		private float m_fMinSpeedMult = .01f;
		
		private float m_fMaxSpeedMult = 1.0f;
		
		public WheelAnimInterpolateRotateForDuration (Dictionary<string, object> config)
		{
			if (config != null)
			{
				// Only a boxed long replaces the default, because ConvertObjectToType needs an
				// exact type match; an int or double duration leaves 1000.
				m_lDuration = ConvertObjectToType<long>(config[WheelAnimation.Duration_Key], m_lDuration);
				
				// The key is read with the indexer, so it must exist in config even when its value
				// is null.
				m_interpFunction = GetInterpFunctionFromString(config[Interpolation_Key]);
				
				Init(config);
			}
		}
		
		public override bool Complete()
		{
			return m_iTime >= m_lDuration;
		}
		
		public override float Update(int deltaT, float rotation)
		{
			m_iTime += deltaT;
			
			// Progress is elapsed over duration. At 720 deg/s, a 16 ms frame that brings the time
			// to 500 of 1000 ms under quadraticEaseIn gives 720 * 0.25 * -0.016 = -2.88 degrees
			// clockwise.
			return m_interpFunction(m_fSpeed, (float)m_iTime / (float)m_lDuration) * GetFrameScalar(deltaT);
		}
		
		private float LinearInterp(float speed, float progress)
		{
			return speed * CapSpeedMult(progress);
		}
		
		private float ReverseLinearInterp(float speed, float progress)
		{
			return speed * CapSpeedMult(1 - progress);
		}
		
		private float QuadraticEaseIn(float speed, float progress)
		{
			return speed * CapSpeedMult(progress * progress);
		}
		
		private float QuadraticEaseOut(float speed, float progress)
		{
			return speed * CapSpeedMult((1 - progress) * (1 - progress));
		}
		
		private float CubicEaseIn(float speed, float progress)
		{
			return speed * CapSpeedMult((float)Math.Pow(progress, 3.0));
		}
		
		private float CubicEaseOut(float speed, float progress)
		{
			return speed * CapSpeedMult((float)Math.Pow(1 - progress, 3.0));
		}
		
		/// <summary>
		/// Also absorbs progress past 1 on the last frame, where ease-in terms exceed 1 and
		/// ease-out terms fall under the floor.
		/// </summary>
		private float CapSpeedMult(float mult)
		{
			if (mult > m_fMaxSpeedMult)
			{
				mult = m_fMaxSpeedMult;
			}
			else if (mult < m_fMinSpeedMult)
			{
				mult = m_fMinSpeedMult;
			}
			
			return mult;
		}
		
		private WheelAnimation.InterpolationDelegate GetInterpFunctionFromString(object interpType)
		{
			if (interpType != null && interpType is string)
			{
				switch((string)interpType)
				{
				case Interp_Type_Quad_Ease_In:
					return QuadraticEaseIn;
				case Interp_Type_Quad_Ease_Out:
					return QuadraticEaseOut;
				case Interp_Type_Cubic_Ease_In:
					return CubicEaseIn;
				case Interp_Type_Cubic_Ease_Out:
					return CubicEaseOut;
				case Interp_Type_Reverse_Linear:
					return ReverseLinearInterp;
				// Unknown names share the linearEaseIn branch.
				default:
				case Interp_Type_Linear:
					return LinearInterp;
				}
			}
			
			// A null or non-string type takes the linear default, as an unknown name does.
			return LinearInterp;
		}
	}
	
	/// <summary>
	/// Spins at full speed toward a target angle, then switches to an ease-out curve once the
	/// remaining angle falls under the distance the curve is estimated to cover. Its multiplier is
	/// clamped to the range 0.1 to 1.
	/// </summary>
	public class WheelAnimInterpolateRotateToTarget : WheelAnimRotateToTarget
	{
		protected static readonly string Interpolation_Key = "interpolationType";
		
		/// <summary>
		/// Assumed milliseconds per frame when estimating the easing distance.
		/// </summary>
		private static readonly int iEstimatedFrameLength = 19;
		
		private const string Interp_Type_Reverse_Linear = "linearEaseOut";
		
		private const string Interp_Type_Linear = "linearEaseIn";
		
		private const string Interp_Type_Quadratic_Out = "quadraticEaseOut";
		
		private const string Interp_Type_Cubic_Out = "cubicEaseOut";
		
		/// <summary>
		/// Summed by CalculateInterpRotationDistance and compared with the remaining angle to
		/// decide when easing starts.
		/// </summary>
		private float m_fInterpRotationDistance;
		
		private bool m_bEaseOut;
		
		private float m_fNextRotation;
		
		/// <summary>
		/// Remaining angle captured when easing starts; easing progress is measured against it.
		/// </summary>
		private float m_fRotationToTargetAtEaseStart;
		
		private WheelAnimation.InterpolationDelegate m_interpFunction;
		
		private float m_fMinSpeedMult = .1f;
		
		private float m_fMaxSpeedMult = 1.0f;
		
		public WheelAnimInterpolateRotateToTarget(Dictionary<string, object> config, DailySpinResult result) : base(config, result)
		{
			// The base constructor has already run Init and InitTarget, so m_fSpeed and
			// m_lMinDuration are set before the distance below is computed.
			m_interpFunction = GetInterpFunctionFromString(config[Interpolation_Key]);
			
			CalculateInterpRotationDistance();
		}
		
		public override float Update(int deltaT, float curRotation)
		{
			// For a "current" target, the stored offset gets the first frame's rotation added
			// once, which makes it relative to where the wheel started.
			if (m_bUseCurrentAsTarget && m_bFirstUpdate)
			{
				m_fRotationTarget += curRotation;
			}
			
			m_iTime += deltaT;
			
			if (!m_bEaseOut)
			{
				m_fRotationToTarget = GetRotationToTarget(curRotation);
				
				// Easing begins on the first frame where the remaining angle drops below the
				// estimated distance; that frame still moves at full speed.
				if (m_fInterpRotationDistance > m_fRotationToTarget)
				{
					m_bEaseOut = true;
					m_fRotationToTargetAtEaseStart = m_fRotationToTarget;
				}
				
				m_bFirstUpdate = false;
				
				return m_fSpeed * GetFrameScalar (deltaT);
			}
			else
			{

				// After easing starts, each frame recomputes the remaining angle and lets the
				// curve set the step.
				return GetSpeedRemaining(GetRotationToTarget (curRotation), deltaT);
			}
		}
		
		/// <summary>
		/// Progress is 0 when easing starts and nears 1 at the target. For example, with 60 degrees
		/// left at the start and 15 left now, progress is 0.75, so cubicEaseOut gives 0.25^3 =
		/// 0.0156, which is clamped up to 0.1. Once the next step would pass the target, this
		/// returns exactly the remaining angle, signed for direction, and marks completion.
		/// </summary>
		protected override float GetSpeedRemaining(float rotationToTarget, int deltaT)
		{
			//How close are we to hitting this?
			float progress = (1 - (rotationToTarget / m_fRotationToTargetAtEaseStart));
			
			m_fNextRotation = m_interpFunction(m_fSpeed, progress) * GetFrameScalar (deltaT);
			
			// Compares magnitude because the step carries the clockwise sign while
			// rotationToTarget is a distance.
			if (Math.Abs(m_fNextRotation) > rotationToTarget)
			{
				m_bComplete = true;
				return GetDirectionScalar() * rotationToTarget;
			}
			else
			{
				return m_fNextRotation;
			}
		}
		
		private float ReverseLinearInterp(float speed, float progress)
		{
			return speed * CapSpeedMult(1 - progress);
		}
		
		private float QuadraticOutInterp(float speed, float progress)
		{
			return speed * CapSpeedMult((1 - progress) * (1 - progress));
		}
		
		private float CubicOutInterp(float speed, float progress)
		{
			return speed * CapSpeedMult((1 - progress) * (1 - progress) * (1 - progress));
		}
		
		private float CapSpeedMult(float mult)
		{
			if (mult > m_fMaxSpeedMult)
			{
				mult = m_fMaxSpeedMult;
			}
			else if (mult < m_fMinSpeedMult)
			{
				mult = m_fMinSpeedMult;
			}
			
			return mult;
		}
		
		/// <summary>
		/// Only ease-out names are recognized; any other name, null, or a non-string uses
		/// ReverseLinearInterp.
		/// </summary>
		private WheelAnimation.InterpolationDelegate GetInterpFunctionFromString(object interpType)
		{
			if (interpType != null && interpType is string)
			{
				switch((string)interpType)
				{
				case Interp_Type_Quadratic_Out:
					return QuadraticOutInterp;
				case Interp_Type_Cubic_Out:
					return CubicOutInterp;
				default:
				case Interp_Type_Reverse_Linear:
					return ReverseLinearInterp;
				}
			}
			
			return ReverseLinearInterp;
		}
		
		/// <summary>
		/// Estimates how far easing travels by summing the curve's output at progress i/frameCount
		/// over m_lMinDuration split into 19 ms frames. For example, 1000 ms gives 52 frames by
		/// integer division. Durations under 19 ms give zero frames and a distance of 0.
		/// </summary>
		private void CalculateInterpRotationDistance()
		{
			m_fInterpRotationDistance = 0;
			
			long iFrameCount = m_lMinDuration / iEstimatedFrameLength;
			for (long i = 0; i < iFrameCount; i++)
			{
				m_fInterpRotationDistance += m_interpFunction(m_fSpeed, (float)i / (float)iFrameCount);
			}
		}

	}
	
	/// <summary>
	/// Spins at the configured constant speed for a fixed duration, 1000 ms by default.
	/// </summary>
	public class WheelAnimRotateForDuration : WheelAnimation
	{
		private long m_lDuration = 1000;
		
		public WheelAnimRotateForDuration (Dictionary<string, object> config) 
		{
			if (config != null)
			{
				m_lDuration = ConvertObjectToType<long>(config[WheelAnimation.Duration_Key], m_lDuration);
				
				Init(config);
			}
		}
		
		public override bool Complete ()
		{
			return m_iTime >= m_lDuration;
		}
		
		public override float Update(int deltaT, float rotation)
		{
			m_iTime += deltaT;
			
			// A fixed step each frame; for example, 720 deg/s for 20 ms clockwise gives -14.4
			// degrees.
			return GetFrameScalar(deltaT) * m_fSpeed;
		}
	}
	
	/// <summary>
	/// Spins at constant speed toward a target angle chosen by InitTarget, and keeps making full
	/// turns until the minimum duration is nearly used up. After that, it lands exactly on the
	/// target once the target is within one frame's step.
	/// </summary>
	public class WheelAnimRotateToTarget : WheelAnimation
	{
		protected static readonly string Target_Type_Key = "targetType";
		
		protected static readonly string Target_Value_Key = "targetValue";
		
		protected static readonly string Rotation_Offset_Key = "rotationOffset";
		
		protected float m_fRotationTarget;
		
		protected bool m_bComplete = false;
		
		protected bool m_bUseCurrentAsTarget;
		
		protected float m_fRotationToTarget;
		
		protected int m_iTimeToTargetAtFullSpeed;
		
		protected float m_fRotationOffset;
		
		/// <summary>
		/// Minimum spin time in ms, read from "duration".
		/// </summary>
		protected long m_lMinDuration = 1000;
		
		/// <summary>
		/// True until the first Update ends; it lets the starting rotation be added only once for
		/// "current" targets.
		/// </summary>
		protected bool m_bFirstUpdate = true;
		
		
		public WheelAnimRotateToTarget(Dictionary<string, object> config, DailySpinResult result)
		{
			if (config != null)
			{
				m_lMinDuration = ConvertObjectToType<long>(config[WheelAnimation.Duration_Key], m_lMinDuration);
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
					m_fRotationTarget += curRotation;
				}
			}
			
			m_iTime += deltaT;
			
			m_fRotationToTarget = GetRotationToTarget(curRotation);
			// Milliseconds to reach the target at full speed. Landing is only attempted once this
			// exceeds the minimum time still left. For example, at 720 deg/s with a 1000 ms
			// minimum, a target 90 degrees away at 200 ms needs 125 ms, which is under the 800 ms
			// left, so the wheel spins on past it.
			m_iTimeToTargetAtFullSpeed = DurationAtFullSpeed(m_fRotationToTarget);
			
			m_bFirstUpdate = false;
			//For now, do it as soon as it's about to complete
			
			if (m_iTimeToTargetAtFullSpeed > m_lMinDuration - m_iTime)
			{
				return GetSpeedRemaining(m_fRotationToTarget, deltaT);
			}
			else
			{
				return m_fSpeed * GetFrameScalar(deltaT);
			}
		}
		
		/// <summary>
		/// Returns a full-speed step unless the remaining angle is smaller than that step. In that
		/// case it returns the exact remaining angle, signed for direction, and sets completion.
		/// </summary>
		protected virtual float GetSpeedRemaining(float rotationToTarget, int deltaT)
		{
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
		
		/// <summary>
		/// Sets the target from "targetType", case-insensitive. "end" uses the result's final
		/// rotation only when it lies within 0 to 360; otherwise the target stays at its initial
		/// value. "degrees" uses "targetValue", "current" defers to the first Update, and "begin"
		/// or anything else targets the offset alone. Numbers must be boxed doubles to be read.
		/// </summary>
		protected void InitTarget(Dictionary<string, object> config, DailySpinResult result)
		{
			m_fRotationOffset = (float)ConvertObjectToType<double>(config[Rotation_Offset_Key], 0);
			
			string sTargetType = ConvertObjectToType<string>(config[Target_Type_Key], String.Empty);
			
			switch(sTargetType.ToLower())
			{
			case "end":
				if (result.FinalRotation >= 0 && result.FinalRotation <= 360)
				{
					m_fRotationTarget = result.FinalRotation + m_fRotationOffset;
				}
				break;
			case "degrees":
				float target = (float)ConvertObjectToType<double>(config[Target_Value_Key], 0);
				m_fRotationTarget = target + m_fRotationOffset;
				break;
			case "current":
				m_bUseCurrentAsTarget = true;
				m_fRotationTarget = m_fRotationOffset;
				break;
			default:
			case "begin":
				m_fRotationTarget = m_fRotationOffset;
				break;
			}
		}
		
		/// <summary>
		/// For example, 180 degrees at 720 deg/s gives 250 ms.
		/// </summary>
		protected int DurationAtFullSpeed(float rotationToTarget)
		{
			return (int) (rotationToTarget / m_fSpeed * 1000);
		}
		
		/// <summary>
		/// The direction decides which way round the gap is measured.
		/// </summary>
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
		
		/// <summary>
		/// Distance going up from fFrom to fTo, wrapping at 360. For example, from 350 to 10 gives
		/// 360 - 350 + 10 = 20, and equal angles give 360, a full turn.
		/// </summary>
		private float GetClockwiseRotation(float fFrom, float fTo)
		{
			if (fTo > fFrom)
			{
				return fTo - fFrom;
			}
			else
			{
				return 360 - fFrom + fTo;
			}
		}
		
		/// <summary>
		/// Swapping the arguments measures the gap the other way round.
		/// </summary>
		private float GetCounterClockwiseRotation(float fFrom, float fTo)
		{
			return GetClockwiseRotation(fTo, fFrom);
		}
	}
	
	/// <summary>
	/// Shared state for every wheel animation: elapsed milliseconds, speed in degrees per second
	/// (720 by default), direction and the stop-audio flag. Init overrides these from config.
	/// </summary>
	public abstract class WheelAnimation
	{
		protected static readonly string Speed_Key = "speed";
		
		protected static readonly string Duration_Key = "duration";
		
		protected static readonly string Clockwise_Key = "clockwise";

		protected static readonly string WheelStopAudio_Key = "playWheelStopAudio";

		public delegate float InterpolationDelegate(float speed, float progress);
		
		protected int m_iTime = 0;
		protected float m_fSpeed = 360 * 2;
		protected bool m_bClockwise = true;
		protected bool m_bPlayWheelStopAudio = false;

		protected WheelAnimation()
		{
		}

		public bool PlayWheelStopAudio
		{
			get
			{
				return m_bPlayWheelStopAudio;
			}
		}
		
		public abstract bool Complete();
		
		public abstract float Update(int deltaT, float rotation);	
		
		protected void Init(Dictionary<string, object> config)
		{
			if (config != null)
			{
				// Speed must be a boxed double. Its magnitude is taken because direction comes
				// only from "clockwise".
				m_fSpeed = (float)Math.Abs(ConvertObjectToType<double>(config[Speed_Key], m_fSpeed));
				m_bClockwise = ConvertObjectToType<bool>(config[Clockwise_Key], m_bClockwise);

				// Only this key is optional; the speed and clockwise keys are read with the
				// indexer and must be present.
				if(config.ContainsKey(WheelStopAudio_Key))
				{
					m_bPlayWheelStopAudio = ConvertObjectToType<bool>(config[WheelStopAudio_Key], m_bPlayWheelStopAudio);
				}
			}
			
			// Elapsed time is reset even when config is null.
			m_iTime = 0;

		}
		
		protected float GetFrameScalar(int deltaT)
		{
			// Turns degrees per second into this frame's degrees with a sign: 720 deg/s over 16 ms
			// clockwise gives -11.52.
			return GetDirectionScalar() * deltaT / 1000.0f;
		}
		
		protected float GetDirectionScalar()
		{
			return m_bClockwise ? -1 : 1;
		}
		
		
		/// <summary>
		/// Needs an exact boxed type match and does no numeric conversion, so a boxed long does not
		/// count as a double.
		/// </summary>
		protected T ConvertObjectToType<T>(object obj, T defaultValue)
		{
			if (obj != null && obj is T)
			{
				return (T)obj;
			}
			
			return defaultValue;
		}
		
	}
}
