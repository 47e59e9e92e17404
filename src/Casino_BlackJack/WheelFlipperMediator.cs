/*
 * Drives the pointer flap that ticks against the wheel's pegs. A caller passes the wheel's
 * rotation and this frame's motion to CheckCollision, which narrows the search to wedges near the
 * flap and sets a colliding flag plus a counter-motion. Unity's Update then either pushes the flap
 * by that counter-motion, playing the tick once per contact, or swings it back toward rest at
 * m_fSnapBack degrees per second. AttatchToWedges must supply the wedges before CheckCollision
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Casino_BlackJack
{
	public class WheelFlipperMediator : MonoBehaviour 
	{
	
	[SerializeField]
	private tk2dSprite m_flipperSprite;

	[SerializeField]
	private GameObject m_rotationPoint;

	

	public AudioClip WheelTick;

	[SerializeField]
	private tk2dTextMesh DebugTextMesh;

	private List<SpinWheelWedgeMediator> m_vWedges;

	private List<SpinWheelWedgeMediator> m_vWedgesForCollision;

	/// <summary>
	/// Accumulated flap angle away from rest; Update drives it back to 0.
	/// </summary>
	private float m_fRotation;

	/// <summary>
	/// Keeps the tick from replaying during one continuous contact; it is cleared on any frame
	/// without contact.
	/// </summary>
	private bool m_bCollisionSoundPlayed;

	private bool m_bSpinInProgress;

	[SerializeField]
	private float m_fSnapBack = 90;

	private bool m_bIsColliding;

	/// <summary>
	/// Set by CheckCollision and consumed by Update.
	/// </summary>
	private float m_fCollisionMotionThisFrame = 0;

	private PolygonCollider2D m_Collider;

	public bool SpinInProgress
	{
		get
		{
			return m_bSpinInProgress;
		}

		set
		{
			m_bSpinInProgress = value;
		}
	}

	// Use this for initialization
	void Start () 
	{
		m_vWedgesForCollision = new List<SpinWheelWedgeMediator>();

		m_Collider = m_flipperSprite.GetComponent<PolygonCollider2D> ();
	}

	void Update() 
	{
		// if there is a collision, rotate against the motion of the wheel
		float rotateThisFrame = 0;

		// Contact counts only while a spin is in progress; otherwise the flap returns to rest.
		if (m_bIsColliding && m_bSpinInProgress)
		{
			if (!m_bCollisionSoundPlayed)
			{
				SFXPlayer.Instance.PlayClip(WheelTick);
				m_bCollisionSoundPlayed = true;
			}

			m_fRotation += m_fCollisionMotionThisFrame;
			this.transform.RotateAround(m_rotationPoint.transform.position, new Vector3(0, 0, 1), m_fCollisionMotionThisFrame);

		}
		else
		{
			//if not colliding this frame, animate back to the resting position
			m_bCollisionSoundPlayed = false;
			if (m_fRotation != 0) 
			{
				// For example, 90 deg/s over 0.02 s gives 1.8 degrees; if less than that remains,
				// the flap lands exactly on 0.
				rotateThisFrame = Time.deltaTime * m_fSnapBack;
				if (Mathf.Abs(m_fRotation) < rotateThisFrame)
				{
					rotateThisFrame = -m_fRotation;
					m_fRotation = 0;
				}
				else if (m_fRotation < 0)
				{
					m_fRotation += rotateThisFrame;
				}
				else
				{
					rotateThisFrame *= -1;
					m_fRotation += rotateThisFrame;
				}
				this.transform.RotateAround(m_rotationPoint.transform.position, new Vector3(0,0,1), rotateThisFrame);
			}
		}
	}

	/// <summary>
	/// The first peg hit ends the search. A missing collider or no hit clears the collision state.
	/// </summary>
	public void CheckCollision(float curRotation, float motionThisFrame)
	{
		if(m_Collider != null)
		{
			UpdateWedgesForCollision(curRotation);

			//Check by wedges
			foreach(SpinWheelWedgeMediator wedge in m_vWedgesForCollision)
			{
				foreach(tk2dSprite peg in wedge.vPegs)
				{
					if(TestCollision(m_Collider, peg.GetComponent<CircleCollider2D>()))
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
		if(wedges != null)
		{
			m_vWedges = wedges;
		}
	}
	
	/// <summary>
	/// Takes the point of the flap's bounding box nearest the peg's centre and compares its
	/// distance with the peg collider's radius.
	/// </summary>
	private bool TestCollision(PolygonCollider2D flipper, CircleCollider2D peg)
	{
		Vector3 closestPointFlipper = flipper.bounds.ClosestPoint (peg.bounds.center);
		
		float distance = Vector3.Distance (closestPointFlipper, peg.bounds.center);

		return distance < peg.radius;
	}
	
	/// <summary>
	/// Picks the wedge under curRotation plus its two neighbours, wrapping at both ends. Wedge 0 is
	/// treated as centred on rotation 0, so its half-width is the first boundary. For example, with
	/// 30-degree wedges, rotation 50 passes limits 15 and 45 and stops at 75, giving wedges 1, 2
	/// and 3.
	/// </summary>
	private void UpdateWedgesForCollision(float curRotation)
	{
		// Small wheels test every wedge, copied so that the Clear below never empties m_vWedges.
		if(m_vWedges.Count < 5)
		{
			m_vWedgesForCollision.Clear();
			m_vWedgesForCollision.AddRange(m_vWedges);
			return;
		}
		
		m_vWedgesForCollision.Clear();
		
		float limit = m_vWedges[0].DegreesInWedge / 2;
		if (curRotation < limit)
		{
			m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count - 1]);
			m_vWedgesForCollision.Add(m_vWedges[0]);
			m_vWedgesForCollision.Add(m_vWedges[1]);
			return;
		}
		
		for(int i = 1; i < m_vWedges.Count - 1; i++)
		{
			limit += m_vWedges[i].DegreesInWedge;
			if(curRotation < limit)
			{
				m_vWedgesForCollision.Add(m_vWedges[i-1]);
				m_vWedgesForCollision.Add(m_vWedges[i]);
				m_vWedgesForCollision.Add(m_vWedges[i+1]);
				return;
			}
		}
		
		// Past every inner boundary, so the last wedge is taken with its neighbours.
		m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count - 2]);
		m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count - 1]);
		m_vWedgesForCollision.Add(m_vWedges[0]);
	}
}





}
