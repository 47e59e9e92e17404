/*
 * Swings a flipper sprite about a pivot when the wheel's pegs strike it, then eases it back to
 * rest. The spin animator calls CheckCollision on each frame of a spin, passing the wheel's
 * rotation and that frame's motion. CheckCollision picks the wedges near the flipper, tests their
 * pegs against the flipper collider and stores a push, and Update then applies either that push or
 * the snap-back. AttatchToWedges must supply the wedge list before CheckCollision runs, and Start
 * must run first to create the collision list and find the collider.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlackjackWheelFlipperMediator : MonoBehaviour
{
	public AudioClip WheelTick;

	[SerializeField]
	private tk2dSprite m_flipperSprite;

	[SerializeField]
	private GameObject m_rotationPoint;

	[SerializeField]
	private float m_fSnapBack = 90f;

	[SerializeField]
	private tk2dTextMesh DebugTextMesh;

	private List<BlackjackSpinWheelWedgeMediator> m_vWedges;
	private List<BlackjackSpinWheelWedgeMediator> m_vWedgesForCollision;
	/// <summary>
	/// Net degrees the flipper is turned away from rest; the snap-back in Update drives it toward
	/// zero.
	/// </summary>
	private float m_fRotation;
	/// <summary>
	/// Lets the tick clip play once per unbroken contact; it is cleared on any frame without
	/// contact.
	/// </summary>
	bool m_bCollisionSoundPlayed;
	private bool m_bSpinInProgress;
	private bool m_bIsColliding;
	private float m_fCollisionMotionThisFrame;
	private PolygonCollider2D m_Collider;

	public bool SpinInProgress
	{
		get{ return m_bSpinInProgress; }
		set{ m_bSpinInProgress = value; }
	}
	// Use this for initialization
	void Start ()
	{	
		m_vWedgesForCollision = new List<BlackjackSpinWheelWedgeMediator>();
		m_Collider = m_flipperSprite.GetComponent<PolygonCollider2D>();
	}

	// Update is called once per frame
	void Update ()
	{
		float fSnapBackThisFrame = 0f;

		// While touching a peg during a spin, the flipper turns by the opposite of the wheel's
		// motion, so the peg drags it along.
		if( m_bIsColliding && m_bSpinInProgress ){
			if(!m_bCollisionSoundPlayed){
				SFXPlayer.Instance.PlayClip(WheelTick);
				m_bCollisionSoundPlayed = true;
			}
			m_fRotation += m_fCollisionMotionThisFrame;
			transform.RotateAround( m_rotationPoint.transform.position, new Vector3( 0, 0, 1 ), m_fCollisionMotionThisFrame );
		}
		else
		{
			m_bCollisionSoundPlayed = false;
			if( m_fRotation != 0 )
			{
				// Snap-back moves m_fSnapBack degrees per second toward zero. With the default 90
				// and a 0.02 s frame the step is 1.8: a rotation of 1 is zeroed with a -1 turn, 10
				// becomes 8.2 and -10 becomes -8.2.
				fSnapBackThisFrame = Time.deltaTime*m_fSnapBack;
				if( Mathf.Abs( m_fRotation ) < fSnapBackThisFrame )
				{
					fSnapBackThisFrame = -m_fRotation;
					m_fRotation = 0;
				}
				else if( m_fRotation < 0 )
				{
					m_fRotation += fSnapBackThisFrame;
				}
				else{
					fSnapBackThisFrame = -fSnapBackThisFrame;
					m_fRotation += fSnapBackThisFrame;
				}
				transform.RotateAround( m_rotationPoint.transform.position, new Vector3( 0, 0, 1 ), fSnapBackThisFrame );
			}
		}
	}

	public void CheckCollision( float curRotation, float motionThisFrame )
	{
		if (m_Collider != null)
		{
			UpdateWedgesForCollision( curRotation );
	        foreach( BlackjackSpinWheelWedgeMediator wedge in m_vWedgesForCollision ){
	        	foreach( tk2dSprite peg in wedge.vPegs ){
					// The first overlapping peg ends the search; motion is stored only for that
					// hit.
					if( TestCollision( m_Collider, peg.GetComponent<CircleCollider2D>() ) ){
						m_fCollisionMotionThisFrame = -motionThisFrame;
						m_bIsColliding = true;
						return;
					}
				}
	        }
	    }
    	m_fCollisionMotionThisFrame = 0f;
        m_bIsColliding = false;
	}

	public void AttatchToWedges( List<BlackjackSpinWheelWedgeMediator> wedges )
	{
		if(wedges != null)
		{
			this.m_vWedges = wedges;
		}
	}

	private bool TestCollision( PolygonCollider2D flipper, CircleCollider2D peg )
	{
	    // Uses the nearest point on the flipper's axis-aligned bounds to the peg centre, so the
	    // test is against a box, not the polygon itself.
	    Vector3 closestPoint = flipper.bounds.ClosestPoint(peg.bounds.center);
	    float distance = Vector3.Distance(closestPoint, peg.bounds.center);
	    return ( distance < peg.radius );
	}


	private void UpdateWedgesForCollision( float curRotation )
	{
		// With fewer than five wedges every wedge is tested, and the same list object is shared
		// rather than copied.
		if(m_vWedges.Count < 5)
		{
			m_vWedgesForCollision = m_vWedges;
			return;
		}

		m_vWedgesForCollision.Clear();
		// Picks the wedge under curRotation plus its two neighbours, wrapping at both ends. With
		// eight 45-degree wedges the first boundary is 22.5: a rotation of 10 gives wedges 7, 0,
		// 1; a rotation of 50 gives 0, 1, 2; a rotation of 350 passes every boundary up to 292.5
		// and falls through to 6, 7, 0.
		float fStartRotation = m_vWedges[0].DegreesInWedge/2;
		if( curRotation < fStartRotation )
		{
			m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count-1]);
			m_vWedgesForCollision.Add(m_vWedges[0]);
			m_vWedgesForCollision.Add(m_vWedges[1]);
		}
		else
		{
			for(int i=1; i<m_vWedges.Count-1; i++ )
			{
				fStartRotation += m_vWedges[i].DegreesInWedge;
				if( curRotation < fStartRotation ){
					m_vWedgesForCollision.Add(m_vWedges[i-1]);
					m_vWedgesForCollision.Add(m_vWedges[i]);
					m_vWedgesForCollision.Add(m_vWedges[i+1]);
					return;
				}
			}
			m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count-2]);
			m_vWedgesForCollision.Add(m_vWedges[m_vWedges.Count-1]);
			m_vWedgesForCollision.Add(m_vWedges[0]);
		}
	}
}
