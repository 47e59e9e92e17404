/*
 * Builds the wheel's wedge objects from the shared WheelModel and plays a spin frame by frame.
 * Update rebuilds the wedges when the model first completes or reports a switch. During a spin, it
 * asks the head of a queue of WheelAnimations for this frame's rotation, turns the wheel holder,
 * marks the wedge at the top and hands the motion to the flipper for peg collisions.
 * StartSpinAnimation fills the queue from the model's animation config and the result's final
 * angle. The spin ends when the queue drains or after 20 seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using Casino_BlackJack;

namespace Casino_BlackJack
{
public class BlackjackWheelSpinAnimator : MonoBehaviour {
	[SerializeField]
	private GameObject WedgePrefab;
	[SerializeField]
	private GameObject WheelHolder;
	[SerializeField]
	private GameObject FlipperPrefab;
	[SerializeField]
	private AudioClip WheelStopAudioClip;

	private List<BlackjackSpinWheelWedgeMediator> m_vWedges;
	private BlackjackWheelFlipperMediator m_Flipper;
	private bool m_bInitComplete;
	private bool m_bSpinInProgress;
	private bool m_bSpinAnimationComplete;
	private BlackjackWheelSpinModel.BlackjackSpinResult m_spinResult;
	private List<WheelAnimation> m_vAnims;	//list of wheel animations
	private float m_fSpinTime;	// time spinning

	public Vector3 CenterPoint = Vector3.zero;

	public bool InitComplete
	{
		get{ return m_bInitComplete; }
	}

	public bool SpinInProgress
	{
		get{ return m_bSpinInProgress; }
	}

	public bool SpinAnimationComplete
	{
		get{ return m_bSpinAnimationComplete; }
	}

	void Start(){
		m_vWedges = new List<BlackjackSpinWheelWedgeMediator>();
		m_vAnims = new List<WheelAnimation>();
	}

	void Update(){
		//do animations
		float fMotionThisFrame = 0;
		float rotationMoment;
		//keep the animations going as long as we need to.
		if( BlackjackWheelSpinModel.ConfigComplete ){
			// ConfigSwitched is cleared at the end of InitWheelFromModel, so the rebuild happens
			// once per switch.
			if( !m_bInitComplete || BlackjackWheelSpinModel.ConfigSwitched ){
				InitWheelFromModel();
			}
		}

		if( m_bSpinInProgress ){
			// Animations take whole milliseconds, so a 16.7 ms frame passes 16.
			int deltaT = (int)(Time.deltaTime*1000);	//milliseconds...

			m_fSpinTime += Time.deltaTime;
			// Measures the holder's z angle the other way round: 30 degrees reads as 330, and 0
			// reads as 360. This value drives both the animation and the flipper's choice of
			// wedges.
			rotationMoment = 360 - WheelHolder.transform.localRotation.eulerAngles.z;
			fMotionThisFrame = AnimateSingleFrame( deltaT, rotationMoment );
			WheelHolder.transform.Rotate( new Vector3(0f, 0f, fMotionThisFrame) );
			UpdatePrimaryWedge(WheelHolder.transform.localRotation.eulerAngles.z);
			
			// m_Flipper is set by InitWheelFromModel, which must have run before a spin starts.
			m_Flipper.CheckCollision( rotationMoment, fMotionThisFrame );
		}
	}

	public void UpdatePrimaryWedge( float wheelHolderRot )
	{
		if(m_vWedges == null){ return; }
	 	foreach( BlackjackSpinWheelWedgeMediator wedge in m_vWedges ){
	 		float rotationAroundWheel = wedge.RotationAroundWheel+wheelHolderRot;
	 		// A wedge is primary when its angle plus the holder's lies within half a wedge of 360.
	 		// For 45-degree wedges the window is 337.5 to 382.5, so a wedge at 300 with the holder
	 		// at 50 sits at 350 and is primary.
	 		if( rotationAroundWheel > 360f-wedge.DegreesInWedge/2 && rotationAroundWheel < 360f+wedge.DegreesInWedge/2){
	 			wedge.SetPrimaryWedge( true );
	 		}
	 		else{
	 			wedge.SetPrimaryWedge( false );
			}
		}
	}


	//start a wheel spin
	public void StartSpinAnimation( BlackjackWheelSpinModel.BlackjackSpinResult result ){

		m_spinResult = result;
		// Needs the wedges built by InitWheelFromModel, since the winning index is looked up in
		// m_vWedges.
		m_spinResult.SetFinalRotation( m_vWedges );

		//build our array of animations based on the config from the model
		foreach( Dictionary<string, object> animDef in BlackjackWheelSpinModel.WheelData.AnimationConfig ){
			// New animations are appended to any already queued, and a null from the factory is
			// dropped.
			WheelAnimation anim = WheelAnimFactory.CreateAnim( animDef, result );
			if(anim != null)
			{ m_vAnims.Add( anim ); }
		}

		m_bSpinAnimationComplete = false;
		m_bSpinInProgress = true;
		m_fSpinTime = 0;
		if( m_Flipper != null ){
			m_Flipper.SpinInProgress = m_bSpinInProgress;
		}
	}

	public void Reset(){
		m_spinResult = null;
		m_bSpinAnimationComplete = false;
		m_bSpinInProgress = false;
		// Returning the holder to identity and re-marking the primary wedge puts the wheel back at
		// its starting pose.
		WheelHolder.transform.rotation = Quaternion.identity;
		UpdatePrimaryWedge(WheelHolder.transform.localRotation.eulerAngles.z);
		if( m_Flipper != null ){
			m_Flipper.SpinInProgress = m_bSpinInProgress;
		}
	}

	private void SpinComplete(){
		m_bSpinAnimationComplete = true;
		m_bSpinInProgress = false;
		if( m_Flipper != null ){
			m_Flipper.SpinInProgress = m_bSpinInProgress;
		}
	}
	
	private void InitWheelFromModel(){
		//clear out old stuff
		foreach( BlackjackSpinWheelWedgeMediator wedge in m_vWedges ){
			// Old wedges are detached and their coroutines stopped before Destroy, which Unity
			// carries out only at the end of the frame.
			wedge.transform.parent = null;
			wedge.StopAllCoroutines();
			wedge.enabled = false;
			Destroy( wedge.transform.gameObject );
		}
		m_vWedges.Clear();
		
		WheelHolder.transform.rotation = Quaternion.identity;
		CenterPoint = WheelHolder.transform.position;

		// With 8 segments, each is 45 degrees. The running angle grows before each wedge is
		// rotated, so a first wedge of 2 segments is turned 90 degrees and a next one of 3
		// segments is turned 225.
		float fDegreesPerSegment = 360f/BlackjackWheelSpinModel.WheelData.NumSegments;
		float fWheelRotation = 0f;
		//generate wedges
		foreach( WedgeModel wedgeDef in BlackjackWheelSpinModel.WheelData.Wedges ){
			GameObject go = (GameObject)Instantiate( WedgePrefab );
			BlackjackSpinWheelWedgeMediator wedge = go.GetComponent<BlackjackSpinWheelWedgeMediator>();
			if( wedge != null )
			{
				go.transform.parent = WheelHolder.transform;
				wedge.SetPegs( (int)wedgeDef.SegmentCount, fDegreesPerSegment );
				wedge.ChangeSprites( wedgeDef.BackgroundSpriteName, wedgeDef.ChipAward.ToString(), CenterPoint );
				wedge.index = wedgeDef.index;
				fWheelRotation += fDegreesPerSegment * wedgeDef.SegmentCount;
				wedge.RotateAround( CenterPoint, new Vector3(0f, 0f, 1f), fWheelRotation );
				wedge.enabled = true;
				m_vWedges.Add( wedge );
				
				// Flattens the wedge onto the holder's z plane after parenting and rotation.
				go.transform.localPosition =  new Vector3( go.transform.localPosition.x, go.transform.localPosition.y,  0 );
			}
		}
		InitFlipper();

		BlackjackWheelSpinModel.ConfigSwitched = false;
		m_bInitComplete = true;
	}

	private void InitFlipper()
	{
		// Takes the flipper component from the FlipperPrefab reference and hands it the live wedge
		// list, which the flipper holds by reference.
		m_Flipper = FlipperPrefab.GetComponent<BlackjackWheelFlipperMediator>();

		if(m_Flipper != null){
			m_Flipper.AttatchToWedges( m_vWedges );
		}
	}

	//do a single frame's animation and return delta x
	private float AnimateSingleFrame( int deltaT, float currentRotation )
	{
		float fSingleRotation = 0f;

		//stop spinning after 20 seconds, dropping the animations still queued...
		if(m_fSpinTime > 20) {
			m_vAnims.Clear();
			SpinComplete();
			return currentRotation - m_spinResult.FinalRotation;
		}

		// keep updating our animation...
		if( m_vAnims.Count > 0 )
		{
			fSingleRotation = m_vAnims[0].Update( deltaT, currentRotation );
				
			// A finished animation is removed only after its last frame's rotation is taken, so
			// the next one starts on the following frame. An empty queue ends the spin with zero
			// motion.
			if( m_vAnims[0].Complete() == true ){
				PlayWheelStopAudio( m_vAnims[0] );
				m_vAnims.RemoveAt(0);
			}
		}
		else
		{
			SpinComplete();
		}


		return fSingleRotation;
	}
	
	//Play the audio if this animation dictates it.
	private void PlayWheelStopAudio( WheelAnimation anim){
		if( anim.PlayWheelStopAudio && WheelStopAudioClip != null ){
			SFXPlayer.Instance.PlayClip( WheelStopAudioClip );
		}
	}
}
}
