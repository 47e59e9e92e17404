/*
 * Spins at constant speed until the configured duration in milliseconds (default 1000) has passed,
 * ignoring the wheel's angle.
 */
using System.Collections.Generic;


public class WheelAnimRotateForDuration : WheelAnimation
{
	long m_lDuration = 1000;

	public WheelAnimRotateForDuration(Dictionary<string,object> config)
	{
		// A null config keeps speed 720, clockwise and 1000 ms.
		if (config != null)
		{
			m_lDuration = ConvertObjectToType<long>(config.ContainsKey(WheelAnimation.Duration_Key) ? config[WheelAnimation.Duration_Key] : null, m_lDuration);
			Init( config );
		}
	}

	public override bool Complete()
	{
		return m_iTime >= m_lDuration;
	}
	
	public override float Update(int deltaT, float rotation)
	{
		m_iTime += deltaT;		
		return GetFrameScalar(deltaT) * m_fSpeed;
	}
}
