/*
 * Base for wheel animations. Through Update, subclasses report the signed degrees to turn in
 * deltaT milliseconds; through Complete, they report when to stop. Init reads the shared speed,
 * direction and stop-audio flag from config and resets elapsed time.
 */
using System;
using System.Collections.Generic;



public abstract class WheelAnimation
{
	protected static readonly string Speed_Key			= "speed";
	protected static readonly string Speed_Final_Key	= "speedFinal";
	protected static readonly string Speed_Initial_Key	= "speedInitial";
	protected static readonly string Duration_Key		= "duration";
	protected static readonly string Clockwise_Key		= "clockwise";
    protected static readonly string WheelStopAudio_Key = "playWheelStopAudio";

	protected int m_iTime;
	protected float m_fSpeed = 720;
	protected bool m_bClockwise = true;
    protected bool m_bPlayWheelStopAudio = false;

	public abstract bool Complete();
	public abstract float Update(int deltaT, float rotation);
    public bool PlayWheelStopAudio { get { return m_bPlayWheelStopAudio; } }

    public delegate float InterpolationDelegate( float speed, float progress );

	protected WheelAnimation()
	{
	}

	protected void Init(Dictionary<string,object> config)
	{
		if (config != null)
		{
			// Speed is in degrees per second and kept as a magnitude; the default 720 is two full
			// turns a second.
			m_fSpeed = (float)(Math.Abs(ConvertObjectToType<double>(config.ContainsKey(Speed_Key) ? config[Speed_Key] : null, m_fSpeed)));
			m_bClockwise = ConvertObjectToType<bool>(config.ContainsKey(Clockwise_Key) ? config[Clockwise_Key] : null, m_bClockwise);
            m_bPlayWheelStopAudio = ConvertObjectToType<bool>(config.ContainsKey(WheelStopAudio_Key) ? config[WheelStopAudio_Key] : null, m_bPlayWheelStopAudio);
		}
		m_iTime = 0;
	}

	/// <summary>
	/// Degrees per second times this gives one frame's step: at 720 and 20 ms that is 14.4°,
	/// negative when clockwise.
	/// </summary>
	protected float GetFrameScalar(int deltaT)
	{
		return GetDirectionScalar()*deltaT / 1000.0f;
	}


	protected float GetDirectionScalar()
	{
		return m_bClockwise ? -1 : 1;
	}

	/// <summary>
	/// Only an exact type match converts; a boxed int read as double or long returns the default.
	/// </summary>
	protected T ConvertObjectToType<T>(object obj, T defaultValue)
	{
		if (obj != null)
		{
			if (obj is T)
			{
				return (T)obj;
			}
		}
		return defaultValue;
	}

}
