using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// **Note: speed and minSpeed are defined in percentage of circle it travels per second, so 1 is
/// a full circle per second.
/// Valid config values for rotateToTarget:
/// {
///     type: "EaseOutToTarget",
///     //Speed used until the ease out starts.
///     speedInitial: (Number),
///     //Speed the ease out is interpolated with.
///     speedFinal: (Number),
///     //Fallback for speedInitial and speedFinal if not specified.
///     speed: (Number),
///     //Distance to the target at which the ease out starts. Estimated from minDuration if not specified.
///     minRotation: (Number),
///     //linearEaseOut, quadraticEaseOut or cubicEaseOut.
///     interpolationType: (string)
/// }
///
/// Example: 
/// {
///     spawnIndex: 0, 
///     anims: 
///     [
///         {
///             type: "EaseOutToTarget",
///             minDuration: 8000,
///             interpolationType: linearEaseOut,
///             speedInitial: 2.5,
///             speedFinal: 4,
///             drawPointer: false
///         },
///         {
///             type: "EaseOutToTarget",
///             minDuration: 8000,
///             interpolationType: linearEaseOut,
///             speedInitial: 0.5,
///             speedFinal: 2,
///             drawPointer: true,
///             bonusAnimation: idle_spin_1
///         }
///     ]
/// }
/// </summary>
public class WheelAnimEaseOutToTarget : WheelAnimRotateToTarget
{
    private static readonly string Interp_Type_Reverse_Linear = "linearEaseOut";
    private static readonly string Interp_Type_Quadratic_Out = "quadraticEaseOut";
    private static readonly string Interp_Type_Cubic_Out = "cubicEaseOut";
    private static readonly string MinRotation_Key = "minRotation";
    private static readonly string Interpolation_Key = "interpolationType"; 

    private static readonly int iEstimatedFrameLength = 19;
    
    private float m_fMinimumRotationDistance;
    private bool m_bEaseOut;
    private float m_fRotationToTargetAtEaseStart;

    protected float m_fSpeedFinal;
    protected float m_fSpeedInitial;
    protected float m_fSpeedDelta;

    private float m_fMinSpeedMult = 0.1f;
    private float m_fMaxSpeedMult = 1.0f;

    private InterpolationDelegate m_interpFunction;


    public WheelAnimEaseOutToTarget(Dictionary<string, object> config, BigSpinResult result) : base(config, result)
    {
        // The interpolation function is assigned first: InterpInit's estimate of the ease-out
        // distance calls m_interpFunction.
        m_interpFunction = GetInterpFunctionFromString(config.ContainsKey(Interpolation_Key) ? config[Interpolation_Key] : null);
        InterpInit(config);
    }

    protected void InterpInit(Dictionary<string, object> config)
    {
        Init(config);

        if (config != null)
        {
            // Speeds are taken as absolute values. GetDirectionScalar applies the direction at the
            // final step.
            m_fSpeedFinal = (float)Math.Abs(ConvertObjectToType<double>(config.ContainsKey(Speed_Final_Key) ? config[Speed_Final_Key] : null, m_fSpeed));
            m_fSpeedInitial = (float)Math.Abs(ConvertObjectToType<double>(config.ContainsKey(Speed_Initial_Key) ? config[Speed_Initial_Key] : null, m_fSpeed));
            m_fSpeedDelta = m_fSpeedFinal - m_fSpeedInitial;
            // When minRotation is absent, the ease-out distance is estimated from the minimum
            // duration.
            m_fMinimumRotationDistance = (float)Math.Abs(ConvertObjectToType<double>(config.ContainsKey(MinRotation_Key) ? config[MinRotation_Key] : null, EstimateMinimumRotation()));

            // Cap the minimum rotation.  Just an attempt to stop him from moving too slowly at the end of a long rotation.
            if (m_fMinimumRotationDistance > 330f)
            {
                m_fMinimumRotationDistance = 330f;
            }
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

            // With no initial speed or no ease distance, the ease-out starts at once and measures
            // progress from the first frame.
            if (m_fSpeedInitial == 0 ||
                m_fMinimumRotationDistance <= 0)
            {
                m_bEaseOut = true;
                m_fRotationToTargetAtEaseStart = GetRotationToTarget(curRotation);
            }
            m_bFirstUpdate = false;
        }
        
        m_iTime += deltaT;
        m_fRotationToTarget = GetRotationToTarget(curRotation);

        Debug.LogFormat("WheelAnimEaseOutToTarget.Update()\nm_iTime: {0}\nRotationToTarget: {1}\nEaseOut: {2}",
            m_iTime, m_fRotationToTarget, m_bEaseOut
        );
        
        if (m_bEaseOut == true)
        {
            // Progress runs from 0 when the ease starts to 1 at the target. For example, 90 left
            // of 360 gives 0.75.
            float progress = 1 - (m_fRotationToTarget / m_fRotationToTargetAtEaseStart);

            float rotationThisFrame = (m_fSpeedInitial + m_interpFunction(m_fSpeedDelta, progress)) * GetFrameScalar(deltaT);

            Debug.LogFormat("WheelAnimEaseOutToTarget.Update()\nrotationThisFrame: {0}\nSpeedInitial: {1}\nSpeedFinal: {2}\nSpeedDelta: {3}\nFrameScalar: {4}\nprogress: {5}\nRotationToTarget: {6}",
                rotationThisFrame, m_fSpeedInitial, m_fSpeedFinal, m_fSpeedDelta, GetFrameScalar(deltaT), progress, m_fRotationToTarget
            );

            // When the last step would reach or pass the target, only the remaining distance is
            // returned and the animation completes.
            if (Math.Abs(rotationThisFrame) >= m_fRotationToTarget)
            {
                m_bComplete = true;
                return m_fRotationToTarget * GetDirectionScalar();
            }
            return rotationThisFrame;
        }
        
        // The wheel keeps constant speed until it comes within the ease distance of the target.
        if (m_fMinimumRotationDistance > m_fRotationToTarget)
        {
            m_bEaseOut = true;
            m_fRotationToTargetAtEaseStart = m_fRotationToTarget;
        }

        return m_fSpeedInitial * GetFrameScalar(deltaT);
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

    /// <summary>
    /// Clamps the multiplier to between 0.1 and 1, so the wheel keeps moving at the end instead of
    /// stalling.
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

    /// <summary>
    /// Names that are missing or unknown fall back to linear.
    /// </summary>
    private InterpolationDelegate GetInterpFunctionFromString(object interpType)
    {
        if (interpType is string &&
            interpType != null)
        {
            switch ((string)interpType)
            {
                case "quadraticEaseOut":
                    return QuadraticOutInterp;
                case "cubicEaseOut":
                    return CubicOutInterp;
                case "linearEaseOut":
                default:
                    return ReverseLinearInterp;
            }
        }
        else
        {
            return ReverseLinearInterp;
        }
    }

    private float EstimateMinimumRotation()
    {
        float fMinRotation = 0.0f;
        // Simulates the ease-out in frames of about 19 ms each. For example, 8000 ms gives 422
        // frames, and the rotations of those frames are summed.
        for (long l = 0, lEstFrames = (m_lMinDuration / iEstimatedFrameLength) + 1; l < lEstFrames; l++)
        {
            fMinRotation += (m_fSpeedInitial + m_interpFunction(m_fSpeedDelta, ((float)l / (float)lEstFrames))) * GetFrameScalar(iEstimatedFrameLength);
        }

        return fMinRotation;
    }
}
