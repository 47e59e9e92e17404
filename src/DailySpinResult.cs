using System;
using System.Collections.Generic;

/// <summary>
/// Outcome of one spin. FinalRotation is valid only after SetFinalRotation has been given the wedge
/// views.
/// </summary>
public class DailySpinResult
{
	public int RespinCount = 0;
	
	protected float m_fFinalRotation;
	
	protected float FinalRotationPostBuffer = 3.0f;
	
	public long WinAmount = 10000;
	
	public int WinIndex = -1;
	
	public float FinalRotation
	{
		get{ return m_fFinalRotation; }
	}
	
	public void SetFinalRotation(List<SpinWheelWedgeMediator> wedgeMediators)
	{
		if (WinIndex >= 0 && WinIndex < wedgeMediators.Count)
		{
			SpinWheelWedgeMediator winMediator = wedgeMediators[WinIndex];
			
			// The int Range upper bound is exclusive, so this picks any peg index up to NumPegs - 1.
			int randomPegIndex = UnityEngine.Random.Range(0, winMediator.NumPegs);
			
			// Centres the peg span on the wedge. For 4 pegs at 10° each: -20 + 5 = -15, so index 0
			// sits at -15° and index 2 at +5°.
			float fPegOffset = -(winMediator.NumPegs * winMediator.DegreesPerSegment) / 2f + (winMediator.DegreesPerSegment / 2f);
			
			m_fFinalRotation = winMediator.RotationAroundWheel + fPegOffset + (randomPegIndex * winMediator.DegreesPerSegment);
			
			// wiggle this around some to make it look a bit more natural
			
			float acceptableMovement = winMediator.DegreesPerSegment - (FinalRotationPostBuffer * 2f);
			
			if (acceptableMovement > 0)
			{
				float offBy = UnityEngine.Random.value * acceptableMovement;
				
				m_fFinalRotation += offBy - (acceptableMovement / 2f);
			}
		}
	}
}
