/*
 * Moves an object from its recorded start to a target in a fixed time, 0.5 s by default, at
 * constant velocity. StartMotionToTarget snaps the object back to the start and sets velocity to
 * the offset divided by the total time. Update adds velocity times deltaTime and accumulates
 * elapsed time. When the elapsed time reaches the total, it adds one friend to BigSpinDataModel,
 * clears the velocity and fires AnimatorOut.
 */
using UnityEngine;

public class LinearTimedMotionController : MonoBehaviour, IFacebookFriendMotionController
{
    [SerializeField]
    private double m_dTotalMotionTime = 0.5;
    double m_dCurrentMotionTime;
    Vector3 m_v3TargetAnchor = Vector3.zero;
    Vector3 m_v3MotionVector = Vector3.zero;
    Vector3 m_v3InitialPosition = Vector3.zero;

    private FacebookProfileAnimationContainerMediator mediator;
    GameObject ObjectToMove;
    [SerializeField]
    private float TimeToStartNextAnimation = 1.0f;

    void Start()
    {
        mediator = GetComponent<FacebookProfileAnimationContainerMediator>();
        if (mediator != null)
        {
            if (ObjectToMove == null)
            {
                // Falls back to the mediator's own object.
                ObjectToMove = mediator.ObjectToMoveForAnimation;
            }

            if (ObjectToMove != null)
            {
                m_v3InitialPosition = ObjectToMove.transform.position;
            }
        }
    }

    void Update()
    {
        if (ObjectToMove != null && m_v3MotionVector != Vector3.zero)
        {
            Vector3 remainingDistance = m_v3MotionVector;
            // An offset of (200,0,0) over 0.5 s gives a velocity of (400,0,0), so a 0.02 s frame
            // moves 8 units.
            remainingDistance.Scale(new Vector3(Time.deltaTime, Time.deltaTime, Time.deltaTime));
            ObjectToMove.transform.position = ObjectToMove.transform.position + remainingDistance;

            m_dCurrentMotionTime += Time.deltaTime;

            // Elapsed time, not position, ends the move, after roughly 25 frames of 0.02 s.
            if(m_dCurrentMotionTime >= m_dTotalMotionTime)
            {
                BigSpinDataModel.AddFriends(1);
                m_v3MotionVector = Vector3.zero;
                Animator animator = ObjectToMove.GetComponent<Animator>();
                animator.SetTrigger("AnimatorOut");
            }
        }
    }

    #region IPictureMotionController

    public void Initialize()
    {

    }

    public void StartMotionToTarget(Vector3 targetAnchor)
    {
        if (ObjectToMove != null)
        {
            // Resetting to the recorded start means every call measures its offset from the same
            // point.
            ObjectToMove.transform.position = m_v3InitialPosition;

            m_v3TargetAnchor = targetAnchor;
            m_dCurrentMotionTime = 0.0;

            m_v3MotionVector = m_v3TargetAnchor - ObjectToMove.transform.position;
            m_v3MotionVector.Scale(new Vector3((float)(1.0 / m_dTotalMotionTime), (float)(1.0 / m_dTotalMotionTime), (float)(1.0 / m_dTotalMotionTime)));
        }
    }

    public bool StartNext()
    {
        float percentageTraveled = (float)(m_dCurrentMotionTime / m_dTotalMotionTime);
        // With the default 1.0, the next container starts only after the full time; a value of 0.5
        // would start it halfway.
        return percentageTraveled >= TimeToStartNextAnimation;
    }

    public bool Complete()
    {
        return m_v3MotionVector == Vector3.zero;
    }
    #endregion
}
