/*
 * Drives the flipper that rides on the wheel's pegs. Start finds the collider; the owner calls
 * AttatchToWedges, then calls CheckCollision each frame with the wheel's angle and this frame's
 * motion. CheckCollision narrows the test to the wedge under the flipper and its two neighbours
 * and records whether any peg touches. Update then, while a spin is in progress, plays one tick
 * per contact and pushes the flipper back by the wheel's motion; otherwise it springs the flipper
 * back toward rest.
 */
using UnityEngine;
using System.Collections.Generic;



public class WheelFlipperMediator : MonoBehaviour, IWheelFlipperMediator {

	[SerializeField] tk2dSprite m_flipperSprite;
	[SerializeField] GameObject m_rotationPoint;
	[SerializeField] float m_fSnapBack = 90.0f;
	[SerializeField] tk2dTextMesh DebugTextMesh;
	public List<AudioClip> WheelTicks;
	/// <summary>
	/// Next clip to play from WheelTicks; wraps to 0 when past the end.
	/// </summary>
	int TickIndex;

	List<SpinWheelWedgeMediator> m_vWedges;
	List<SpinWheelWedgeMediator> m_vWedgesForCollision;	
	/// <summary>
	/// Degrees the flipper is currently turned from rest; Update drives it back to 0.
	/// </summary>
	float m_fRotation;
	bool m_bCollisionSoundPlayed;
	bool m_bSpinInProgress;
	bool m_bIsColliding;
	float m_fCollisionMotionThisFrame;
	PolygonCollider2D m_Collider;

	public void SetSpinInProgress(bool value)
	{
		m_bSpinInProgress = value;
	}

	// Use this for initialization
	void Start () 
	{		
		m_vWedgesForCollision = new List<SpinWheelWedgeMediator>();
		m_Collider = m_flipperSprite.GetComponent<PolygonCollider2D>();	
	}
	
	// Update is called once per frame
	void Update () 
	{
		float rotationToResetThisFrame = 0;
		// Contact comes from CheckCollision and the spin flag from SetSpinInProgress; if either is
		// false, the flipper returns to rest.
		if (m_bIsColliding && m_bSpinInProgress)
		{

            //Wheel Tick
            if (!m_bCollisionSoundPlayed && WheelTicks.Count > 0)
            {
				if( TickIndex >= WheelTicks.Count )
				{
					TickIndex = 0;
				}

				SFXPlayer.Instance.PlayClip( WheelTicks[ TickIndex ] );
				TickIndex++;
				// Only one tick per contact; the flag resets once contact ends.
				m_bCollisionSoundPlayed = true;
            }

			// Bounce back
			m_fRotation += m_fCollisionMotionThisFrame;
			// Rotates about the z axis through the pivot, by the opposite of the wheel's motion.
			transform.RotateAround( m_rotationPoint.transform.position, new Vector3 (0,0,1), m_fCollisionMotionThisFrame);
		}
		else 
		{
            m_bCollisionSoundPlayed = false;
			if (m_fRotation != 0)
			{
				// Snap-back step: at 90 degrees per second and 0.02 s it is 1.8°. A smaller
				// remaining angle is undone in one step and zeroed, and larger ones move toward 0
				// from either side.
				rotationToResetThisFrame = Time.deltaTime * m_fSnapBack;
				if (Mathf.Abs(m_fRotation) < rotationToResetThisFrame)
				{
					rotationToResetThisFrame = -m_fRotation;
					m_fRotation = 0;
				}
				else if (m_fRotation < 0)
				{
					m_fRotation += rotationToResetThisFrame;
				}
				else
				{
					rotationToResetThisFrame *= -1;
					m_fRotation += rotationToResetThisFrame;
				}
				transform.RotateAround( m_rotationPoint.transform.position, new Vector3 (0,0,1), rotationToResetThisFrame);
			}
		}
	}

	public void CheckCollision(float curRotation, float motionThisFrame)
	{
        // Without a collider no peg is tested and contact is cleared.
        if( m_Collider != null )
        {
			UpdateWedgesForCollision(curRotation);

			foreach (SpinWheelWedgeMediator wedge in m_vWedgesForCollision)
			{
				foreach (tk2dSprite peg in wedge.vPegs)
				{
					// The first touching peg ends the search, and its motion is stored negated for
					// Update.
					if (TestCollision(m_Collider, peg.GetComponent<CircleCollider2D>()))
					{
						m_fCollisionMotionThisFrame = -motionThisFrame;
						m_bIsColliding = true;
						return;
					}

				}
			}  
		}
		m_fCollisionMotionThisFrame = 0;
		m_bIsColliding = false;
	}

	public void AttatchToWedges(List<SpinWheelWedgeMediator> wedges)
	{
		if (wedges != null)
		{
			m_vWedges = wedges;
		}
	}

	bool TestCollision(PolygonCollider2D flipper, CircleCollider2D peg)
	{
		// Uses the flipper's axis-aligned bounds box, not its polygon, against the peg collider's
		// radius.
		Vector3 closestPointToPegOnCollider = flipper.bounds.ClosestPoint(peg.bounds.center);
		float distance = Vector3.Distance(closestPointToPegOnCollider,peg.bounds.center);
		
		return (distance < peg.radius);		
	}

	/// <summary>
	/// Picks the wedge under curRotation and its two neighbours, wrapping at both ends;
	/// AttatchToWedges must have run first.
	/// </summary>
	void UpdateWedgesForCollision(float curRotation)
	{
		// 5 is the minimum number of wedges for collision testing. Any fewer than 5 wedges a flipper can't even reach the end of each peg since it's max distance from the
		// center wedge is only 2 wedges. 
		if (m_vWedges.Count < 5)
		{
			// With fewer than 5 wedges every wedge is tested; a copy, so the Clear on the
			// larger-wheel path never empties the caller's list.
			m_vWedgesForCollision = new List<SpinWheelWedgeMediator>(m_vWedges);
		}
		else
		{
		m_vWedgesForCollision.Clear();
		
		
		// Wedge 0 is centred on angle 0, so it covers the first half-wedge; later boundaries build
		// from there.
		float collisionRotation = m_vWedges[0].DegreesInWedge / 2.0f;
		if (curRotation < collisionRotation)
		{		
			m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count-1]);
			m_vWedgesForCollision.Add(m_vWedges[0]);
			m_vWedgesForCollision.Add(m_vWedges[1]);
		}
		else
		{
			// Example with 8 wedges of 45°: the boundaries are 22.5, 67.5, 112.5 and so on. An
			// angle of 100 stops at i = 2 and tests wedges 1, 2 and 3.
			for (int i = 1; i < m_vWedges.Count - 1; i++)
			{
				collisionRotation += m_vWedges[i].DegreesInWedge;
				if (curRotation < collisionRotation)
				{
					m_vWedgesForCollision.Add(m_vWedges[i-1]);
					m_vWedgesForCollision.Add(m_vWedges[i]);
					m_vWedgesForCollision.Add(m_vWedges[i+1]);
					return;
				}		

			}
			
			// Angles beyond the loop's last boundary test the last wedge with its neighbours.
			m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count - 2]);
			m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count - 1]);
			m_vWedgesForCollision.Add(m_vWedges[0]);
		
		}	
	}// else for 5 check.
	}	
}
