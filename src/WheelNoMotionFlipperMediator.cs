using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Flipper variant that never moves; it plays one tick and shows a highlight sprite while touching
/// a peg.
/// </summary>
public class WheelNoMotionFlipperMediator : MonoBehaviour, IWheelFlipperMediator {

	[SerializeField] tk2dSprite m_flipperSprite;
	[SerializeField] GameObject m_collisionSprite;
	[SerializeField] AudioClip WheelTick;
	List<SpinWheelWedgeMediator> m_vWedges;
	List<SpinWheelWedgeMediator> m_vWedgesForCollision;	
	PolygonCollider2D m_Collider;

	bool m_bIsColliding;
	bool m_bCollisionSoundPlayed;
	bool m_bSpinInProgress;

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
		if (m_bIsColliding && m_bSpinInProgress)
		{
			//Wheel Tick
			if (!m_bCollisionSoundPlayed)
			{
				// One tick per contact; the flag resets once contact ends.
				SFXPlayer.Instance.PlayClip(WheelTick);
				m_bCollisionSoundPlayed = true;
			}
			m_collisionSprite.SetActive(true);
		}
		else 
		{
			m_bCollisionSoundPlayed = false;
			m_collisionSprite.SetActive(false);
		}
	}

	public void CheckCollision(float curRotation, float motionThisFrame)
	{
		if (m_Collider != null)
		{
			UpdateWedgesForCollision(curRotation);
			
			foreach (SpinWheelWedgeMediator wedge in m_vWedgesForCollision)
			{
				foreach (tk2dSprite peg in wedge.vPegs)
				{
					if (TestCollision(m_Collider, peg.GetComponent<CircleCollider2D>()))
					{
						m_bIsColliding = true;
						return;
					}
					
				}
			}  
		}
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
		// The test uses bounding boxes, so a hit may be reported slightly before the polygon
		// actually touches.
		Vector3 closestPointToPegOnCollider = flipper.bounds.ClosestPoint(peg.bounds.center);
		float distance = Vector3.Distance(closestPointToPegOnCollider,peg.bounds.center);
		
		return (distance < peg.radius);		
	}

	void UpdateWedgesForCollision(float curRotation)
	{
		// 5 is the minimum number of wedges for collision testing. Any fewer than 5 wedges a flipper can't even reach the end of each peg since it's max distance from the
		// center wedge is only 2 wedges. 
		if (m_vWedges.Count < 5)
		{
			// A copy of the caller's list, so a later Clear for a larger wheel leaves it whole.
			m_vWedgesForCollision = new List<SpinWheelWedgeMediator>(m_vWedges);
		}
		else
		{
			m_vWedgesForCollision.Clear();


			// Wedge 0 straddles rotation 0, so the boundaries run half a wedge out of step with
			// the wedge starts.
			float collisionRotation = m_vWedges[0].DegreesInWedge / 2.0f;
			if (curRotation < collisionRotation)
			{		
				m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count-1]);
				m_vWedgesForCollision.Add(m_vWedges[0]);
				m_vWedgesForCollision.Add(m_vWedges[1]);
			}
			else
			{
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
				
				// The last wedge wraps around to wedge 0.
				m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count - 2]);
				m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count - 1]);
				m_vWedgesForCollision.Add(m_vWedges[0]);

			}	
		}// else for 5 check.
	}	
}
