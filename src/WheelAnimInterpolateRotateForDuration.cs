using System;
using System.Collections.Generic;

/// <summary>
/// **Note: speed and minSpeed are defined in percentage of circle it travels per second, so 1 is
/// a full circle per second.
/// Valid config values for rotateForDuration:
/// {
///     type: "interpolateRotateForDuration",
///     speed: (Number),
///     speedFinal: (Number),
///     speedInitial: (Number),
///     duration: (Number),
///     clockwise: (Boolean),
///     //Valid types are linear, quadratic, cubic.  They apply to Ease In but also Ease Out.  The interp goes from start to finish.
///     interpolationType: (string)
/// }
/// </summary>
public class WheelAnimInterpolateRotateForDuration : WheelAnimation
{
    private static readonly string Interpolation_Key = "interpolationType";

    private static readonly string Interp_Type_Linear = "linearEaseIn";
    private static readonly string Interp_Type_Reverse_Linear = "linearEaseOut";
    private static readonly string Interp_Type_Quad_Ease_In = "quadraticEaseIn";
    private static readonly string Interp_Type_Quad_Ease_Out = "quadraticEaseOut";
    private static readonly string Interp_Type_Cubic_Ease_In = "cubicEaseIn";
    private static readonly string Interp_Type_Cubic_Ease_Out = "cubicEaseOut";

    private long m_lDuration = 1000;
    private InterpolationDelegate m_interpFunction;
    protected float m_fSpeedFinal;
    protected float m_fSpeedInitial;
    protected float m_fSpeedDelta;

    private float m_fMinSpeedMult = 0.01f;
    private float m_fMaxSpeedMult = 1.0f;



    /// <summary>
    /// The duration and interpolation are read before Init. A missing duration keeps 1000 ms; the
    /// interpolation key must be present, or the indexer throws.
    /// </summary>
    public WheelAnimInterpolateRotateForDuration(Dictionary<string, object> config)
    {
        if (config != null)
        {
            m_lDuration = ConvertObjectToType<long>(config.ContainsKey(Duration_Key) ? config[Duration_Key] : null, m_lDuration);
            m_interpFunction = GetInterpFunctionFromString(config[Interpolation_Key]);

            Init(config);
            InterpInit(config);
        }
    }

    protected void InterpInit(Dictionary<string, object> config)
    {
        if (config != null)
        {
            m_fSpeedFinal = (float)Math.Abs(ConvertObjectToType<double>(config.ContainsKey(Speed_Final_Key) ? config[Speed_Final_Key] : null, m_fSpeed));
            // A missing initial speed defaults to 0, so the spin starts from rest.
            m_fSpeedInitial = (float)Math.Abs(ConvertObjectToType<double>(config.ContainsKey(Speed_Initial_Key) ? config[Speed_Initial_Key] : null, 0));
            m_fSpeedDelta = m_fSpeedFinal - m_fSpeedInitial;
        }
    }
    
    public override bool Complete()
    {
        return m_iTime >= m_lDuration;
    }

    public override float Update(int deltaT, float rotation)
    {
        m_iTime += deltaT;

        // Progress is elapsed time over duration. For example, 500 of 1000 with the linear option
        // gives the initial speed plus half the delta.
        return (m_fSpeedInitial + m_interpFunction((m_fSpeedDelta), ((float)m_iTime / (float)m_lDuration))) * GetFrameScalar(deltaT);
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
        return speed * CapSpeedMult((float)Math.Pow(progress, 3));
    }

    private float CubicEaseOut(float speed, float progress)
    {
        return speed * CapSpeedMult((float)Math.Pow(1 - progress, 3));
    }

    /// <summary>
    /// The lowest multiplier is 0.01, so the first frames still add a little speed.
    /// </summary>
    private float CapSpeedMult(float mult)
    {
        if (mult > m_fMaxSpeedMult)
        {
            mult =  m_fMaxSpeedMult;
        }
        else if (mult < m_fMinSpeedMult)
        {
            mult = m_fMinSpeedMult;
        }

        return mult;
    }

    /// <summary>
    /// Unknown names fall back to linear ease-in. A non-string returns the current field, which is
    /// null in the constructor.
    /// </summary>
    private InterpolationDelegate GetInterpFunctionFromString(object interpType)
    {
        if (interpType is string &&
            interpType != null)
        {
            switch ((string)interpType)
            {
                case "quadraticEaseIn":
                    return QuadraticEaseIn;
                case "quadraticEaseOut":
                    return QuadraticEaseOut;
                case "cubicEaseIn":
                    return CubicEaseIn;
                case "cubicEaseOut":
                    return CubicEaseOut;
                case "linearEaseOut":
                    return ReverseLinearInterp;
                case "linearEaseIn":
                default:
                    return LinearInterp;
            }
        }
        else
        {
            return m_interpFunction;
        }
    }
}
