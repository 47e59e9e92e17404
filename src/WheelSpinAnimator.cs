/*
 * Builds and spins a prize wheel. InitWheelFromModel replaces the wedges from a WheelModel and
 * picks a flipper. Update waits until BigSpinDataModel requests a spin while in the spinning
 * state, and StartSpinAnimation then queues animations from the model's config. Each frame, the
 * first queued animation supplies the rotation and the flipper checks for collisions. Once the
 * queue empties, SpinComplete fires the completion trigger and the winning wedge's animation.
 * Start must run before any of these, since it creates the lists.
 */
using UnityEngine; 
using System.Collections.Generic; 


public class WheelSpinAnimator : MonoBehaviour
{
	[SerializeField] private GameObject WedgePrefab;
	[SerializeField] private GameObject WheelHolder; 
	[SerializeField] private GameObject MotionFlipper; 
    [SerializeField] private GameObject NoMotionFlipper;
    [SerializeField] private AudioClip WheelStopAudioClip;
    [SerializeField] private AudioClip SpinCompleteFanfareAudioClip;
    [SerializeField] private AudioClip WheelAppearAudioClip;
	[SerializeField] private tk2dTextMesh DebugTextDisplay;
	public Vector3 CenterPoint = Vector3.zero;			// set to the center of the wheel when the wheel is built

	private List<SpinWheelWedgeMediator> m_vWedges; 
	private IWheelFlipperMediator m_iFlipper;
	private bool m_bInitComplete = false; 
	private bool m_bSpinInProgress = false; 
	private BigSpinResult m_spinResult;
	private List<WheelAnimation> m_vAnims;
	
	/// <summary>
	/// Null unless a result is set and its WinIndex falls inside the wedge list.
	/// </summary>
	public SpinWheelWedgeMediator WinningWedge { 
		get { 
			if (m_vWedges != null && m_spinResult != null && m_spinResult.WinIndex >= 0 && m_spinResult.WinIndex < m_vWedges.Count) {
				return m_vWedges[m_spinResult.WinIndex];
			} else {
				return null;
			}
		}
	}
	public bool InitComplete { get { return m_bInitComplete; }}
	public bool SpinInProgress {  get { return m_bSpinInProgress; }}

	void Start () {	
		m_vWedges = new List<SpinWheelWedgeMediator>();
		m_vAnims = new List<WheelAnimation>();
	}
	
	void Update () {	
        if (!m_bSpinInProgress)
        {
            // The flag is cleared once the spin starts, so each request begins only one spin.
            if (BigSpinDataModel.BeginWheelSpin && BigSpinDataModel.CurrentAnimationStateHash == BigSpinAnimationStateHashes.STATE_WHEEL_SPINNING)
            {
                StartSpinAnimation(BigSpinDataModel.SpinResult, BigSpinDataModel.WheelData);
                BigSpinDataModel.BeginWheelSpin = false;
            }
        }
        else
        {
            // Whole milliseconds, e.g. 0.0167 s becomes 16.
            int	 deltaT = (int)(Time.deltaTime * 1000.0f);
            // Measures rotation the other way round, e.g. a z angle of 90 gives 270 and 0 gives
            // 360.
            float currentRotation = 360.0f - WheelHolder.transform.localRotation.eulerAngles.z;           

            float deltaRotation = AnimateSingleFrame(deltaT, currentRotation);
            WheelHolder.transform.Rotate (new Vector3(0, 0, deltaRotation));

            m_iFlipper.CheckCollision(currentRotation, deltaRotation);
        }	
	}

	public void StartSpinAnimation(BigSpinResult result, WheelModel wheelData) {
		m_spinResult = result;
		// The current wedge list is passed in, so the result reflects whatever InitWheelFromModel
		// last built.
		m_spinResult.SetFinalRotationCenter(m_vWedges);
		
		// create the animation object(s)
		foreach (var animDict in wheelData.AnimationConfig)
        {
			WheelAnimation anim = WheelAnimFactory.CreateAnim(animDict, result);
			// Configs for which the factory returns null are skipped.
			if (anim != null) {
				m_vAnims.Add(anim);
			}
		}				
					
		m_bSpinInProgress = true;
		if (m_iFlipper != null) {
			m_iFlipper.SetSpinInProgress(m_bSpinInProgress);
		}
		
	}
	
	/// <summary>
	/// Ends the winning wedge's animation, forgets the result and turns the wheel back to zero
	/// rotation.
	/// </summary>
	public void Reset() {
		if (WinningWedge != null) { 
			WinningWedge.WinAnimationComplete();
		}
		m_spinResult = null;
		m_bSpinInProgress = false;
		WheelHolder.transform.rotation = Quaternion.identity;
		
		if (m_iFlipper != null) {
			m_iFlipper.SetSpinInProgress(m_bSpinInProgress);
		}
	}

	void SpinComplete() {
        BigSpinDataModel.SetTrigger(BigSpinAnimationParameters.WHEEL_SPIN_COMPLETE_TRIGGER, true);
        if (WinningWedge != null)
        {
			WinningWedge.ShowWinAnimation();
            if (SpinCompleteFanfareAudioClip != null)
            {
               SFXPlayer.Instance.PlayClip(SpinCompleteFanfareAudioClip);
            }
        } 
		m_bSpinInProgress = false;
		
		if (m_iFlipper != null) {
			m_iFlipper.SetSpinInProgress(m_bSpinInProgress);
		}
			
	}
	
	// sets up the wheel to display the given wheel model
	public void InitWheelFromModel(WheelModel wheelData) {

		// get rid of old wedges
		foreach (SpinWheelWedgeMediator wedge in m_vWedges) {
			wedge.transform.parent = null;	// detach it from the wheel so that it stays in place while we destroy the old wheel
			// Coroutines are stopped and the component is disabled before Destroy, which Unity
			// defers to the end of the frame, so the wedge does nothing more in the meantime.
			wedge.StopAllCoroutines();
			wedge.enabled = false;
			Object.Destroy(wedge.transform.gameObject);			
		}		
		m_vWedges.Clear();		
		
		// start with a blank slate
		WheelHolder.transform.rotation = Quaternion.identity;
		CenterPoint = WheelHolder.transform.position;
		
		// Example: 12 segments give 30 degrees each.
		float  degreesPerSegment = 360.0f / wheelData.NumSegments;
		float  degreeOffset = 0.0f;

        foreach (var wedgeModel in wheelData.Wedges) {
            GameObject wedgeGo = (GameObject)Instantiate(WedgePrefab);
            SpinWheelWedgeMediator newWedge = wedgeGo.GetComponent<SpinWheelWedgeMediator>();
               
            if (newWedge != null) {
                wedgeGo.transform.parent = WheelHolder.transform; 

                newWedge.SetPegs((int)wedgeModel.SegmentCount, degreesPerSegment);
                newWedge.ChangeSprites (wedgeModel.BackgroundSpriteName, wedgeModel.ChipAwardText, CenterPoint);
                newWedge.index = wedgeModel.index;

                // The offset grows before the rotation is applied, so each wedge turns by the end
                // of its own span. With 30-degree segments, wedges of 2 and 1 segments turn 60 and
                // 90 degrees.
                degreeOffset += degreesPerSegment * wedgeModel.SegmentCount;
                newWedge.RotateAround(CenterPoint, new Vector3(0, 0, 1), degreeOffset);

                newWedge.enabled = true; 
                m_vWedges.Add(newWedge);
                wedgeGo.transform.SetPosZ(-wedgeGo.transform.localPosition.z);
            }
        }
		
		InitFlipper(wheelData.FlipperType);
	}

	/// <summary>
	/// Runs the queued animations in order, one per frame. When the front one completes, it is
	/// removed and may play the stop sound. A frame that finds the queue empty returns zero
	/// rotation and completes the spin.
	/// </summary>
	float AnimateSingleFrame(int deltaT, float currentRotation) {
		float rotationThisFrame = 0.0f;
		if (m_vAnims.Count > 0) {
			rotationThisFrame = m_vAnims[0].Update (deltaT, currentRotation);
			if (m_vAnims[0].Complete()) {
                PlayWheelStopAudio(m_vAnims[0]);
                m_vAnims.RemoveAt(0);
			} 
		}
		else {
            SpinComplete();
		}

		return rotationThisFrame;		
	}

    void PlayWheelStopAudio(WheelAnimation anim)
    {
        if(anim.PlayWheelStopAudio && WheelStopAudioClip != null)
        {
            SFXPlayer.Instance.PlayClip(WheelStopAudioClip);
        }
    }

	public void PlayWheelAppearAudio()
	{
		if(WheelAppearAudioClip != null)
		{
			SFXPlayer.Instance.PlayClip(WheelAppearAudioClip);
		}
	}

	void InitFlipper(string FlipperType) {
		// Only "noMotion" selects the no-motion flipper; "motion", any other value and null all
		// select the motion flipper, and the unused one is deactivated.
		switch (FlipperType) {
			case "noMotion":
				m_iFlipper = NoMotionFlipper.GetComponent<IWheelFlipperMediator>();
				NoMotionFlipper.SetActive(true);
				MotionFlipper.SetActive(false);
				break;
            case "motion":
            default: 
				m_iFlipper = MotionFlipper.GetComponent<IWheelFlipperMediator>();
				MotionFlipper.SetActive(true);
				NoMotionFlipper.SetActive(false);
				break;
		}
		
		if (m_iFlipper != null) {
			// The flipper is given the wedge list only after the wedges are built.
			m_iFlipper.AttatchToWedges(m_vWedges);
		}
	}
}
