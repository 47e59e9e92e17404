/*
 * Holds the outcome of one big spin and turns its winning wedge index into the wheel angle that
 * the stop animation aims for. One setter must run after WinIndex is set and before FinalRotation
 * is read. An index outside the wedge list leaves the angle unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BigSpinResult
{
	public long WinAmount = 10000;
	public int RespinCount = 0;
	public int WinIndex = -1;

	private float m_fFinalRotation;
	private float FinalRotationPostBuffer = 3;

	public float FinalRotation
	{
		get { return m_fFinalRotation; }
	}

	public void SetFinalRotationCenter(List<SpinWheelWedgeMediator> wedgeMediators)
	{
		if (WinIndex >= 0 && WinIndex < wedgeMediators.Count)
		{
			SpinWheelWedgeMediator backgroundWedge = wedgeMediators[WinIndex];
			m_fFinalRotation = backgroundWedge.RotationAroundWheel;
		}
	}

	public void SetFinalRotationRandom(List<SpinWheelWedgeMediator> wedgeMediators)
	{
		if (WinIndex >= 0 && WinIndex < wedgeMediators.Count)
		{
			SpinWheelWedgeMediator backgroundWedge = wedgeMediators[WinIndex];
			// The int overload of Range excludes the max, so any peg may be picked.
			int randomPeg = UnityEngine.Random.Range(0, backgroundWedge.NumPegs);
			// Offset from the wedge's centre to the centre of its first segment. With 3 segments
			// of 10°, -15 + 5 = -10, so pegs land at -10, 0 or +10.
			float rotationToCenter = -(backgroundWedge.NumPegs * backgroundWedge.DegreesPerSegment) / 2 + backgroundWedge.DegreesPerSegment / 2;
			m_fFinalRotation = backgroundWedge.RotationAroundWheel + rotationToCenter + (randomPeg * backgroundWedge.DegreesPerSegment);

			// Jitter stays 3° clear of each segment edge. With 10° segments the range is 4°, so
			// the offset is ±2°; segments of 6° or less get no jitter.
			float randomPegRange = backgroundWedge.DegreesPerSegment - FinalRotationPostBuffer * 2;
			if (randomPegRange > 0)
			{
				float randomPegDegreeOffset = UnityEngine.Random.value * randomPegRange;
				m_fFinalRotation += randomPegDegreeOffset - randomPegRange / 2;
			}
		}
	}
}
