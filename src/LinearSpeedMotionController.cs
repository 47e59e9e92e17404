/*
 * Moves the mediator's object toward a target at a constant 900 units per second, taking the
 * direction again each frame from the current position. A non-zero m_v3DirectionVector marks a
 * move in progress. When the remaining distance drops below one frame's step, it adds one friend
 * to BigSpinDataModel, fires AnimatorOut, hides the object and puts it back at the position
 * recorded in Start.
 */
using UnityEngine;

public class LinearSpeedMotionController : MonoBehaviour, IFacebookFriendMotionController
{
    float m_fVelocity = 900.0f;
    Vector3 m_v3TargetAnchor = Vector3.zero;
    Vector3 m_v3DirectionVector = Vector3.zero;
    Vector3 m_v3InitialPosition = Vector3.zero;

    private float m_fTotalDistanceToTarget = 0.0f;
    private float m_fRemainingDistanceToTarget = 0.0f;

    private FacebookProfileAnimationContainerMediator mediator;
    private float TimeToStartNextAnimation = 0.6f;

    void Start()
    {
        mediator = GetComponent<FacebookProfileAnimationContainerMediator>();
        if (mediator != null && mediator.ObjectToMoveForAnimation != null)
        {
            // This start position is where the object returns after each arrival.
            m_v3InitialPosition = mediator.ObjectToMoveForAnimation.transform.position;
        }
    }

    void Update()
    {
        if (mediator.ObjectToMoveForAnimation != null && m_v3DirectionVector != Vector3.zero)
        {
            Vector3 remainingDistance = m_v3TargetAnchor - mediator.ObjectToMoveForAnimation.transform.position;
            m_fRemainingDistanceToTarget = remainingDistance.magnitude;

            // Normalizing and then scaling gives a step of exactly distanceThisFrame along the
            // current line; at 60 fps that is 15 units.
            remainingDistance.Normalize();

            float distanceThisFrame = m_fVelocity * Time.deltaTime;
            remainingDistance.Scale(new Vector3(distanceThisFrame, distanceThisFrame, distanceThisFrame));

            mediator.ObjectToMoveForAnimation.transform.position = mediator.ObjectToMoveForAnimation.transform.position + remainingDistance;

            // The distance is measured before this frame's step; with 10 units left and a 15-unit
            // step, the move ends this frame.
            if (m_fRemainingDistanceToTarget < distanceThisFrame)
            {
                BigSpinDataModel.AddFriends(1);
                // A zero direction is what Complete and StartNext read as finished.
                m_v3DirectionVector = Vector3.zero;
                mediator.Anim.SetTrigger("AnimatorOut");
                mediator.SetActive(false);
                mediator.ObjectToMoveForAnimation.transform.position = m_v3InitialPosition;
            }
        }
    }

    #region IPictureMotionController

    public void Initialize()
    {

    }

    public void StartMotionToTarget(Vector3 targetAnchor)
    {
        if(mediator.ObjectToMoveForAnimation != null)
        {
            m_v3TargetAnchor = targetAnchor;

            m_v3DirectionVector = m_v3TargetAnchor - mediator.ObjectToMoveForAnimation.transform.position;
            m_fTotalDistanceToTarget = m_v3DirectionVector.magnitude;

            m_v3DirectionVector.Normalize();
        }
    }

    public bool StartNext()
    {
        // A target at the current position leaves the direction zero, so this return also avoids
        // dividing by a zero total.
        if (m_v3DirectionVector == Vector3.zero)
        {
            return true;
        }

        // With a total of 1000 and 350 remaining, 0.65 ≥ 0.6 returns true.
        float percentageTraveled = ((m_fTotalDistanceToTarget - m_fRemainingDistanceToTarget) / m_fTotalDistanceToTarget);
        return (TimeToStartNextAnimation <= percentageTraveled);
    }

    public bool Complete()
    {
        return m_v3DirectionVector == Vector3.zero;
    }
    #endregion
}
