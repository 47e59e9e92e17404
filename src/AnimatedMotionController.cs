/*
 * Drives a profile container's motion through its Animator rather than by moving the transform.
 * Starting motion fires a trigger, and the progress queries read the normalized time of the
 * current state on layer 0. The Animator is only fetched when a
 * FacebookProfileAnimationContainerMediator sits on the same object, so without one every query
 * reports done.
 */
using UnityEngine;

public class AnimatedMotionController : MonoBehaviour, IFacebookFriendMotionController
{
    private static readonly string BEGIN_ANIMATION = "BeginAnimation";

    private FacebookProfileAnimationContainerMediator mediator;
    private Animator m_Animator;

    [SerializeField]
    private float TimeToStartNextAnimation = 0.1f;

    void Start()
    {
        mediator = GetComponent<FacebookProfileAnimationContainerMediator>();
        if (mediator != null)
        {
            m_Animator = GetComponent<Animator>();
        }
    }

    void Update()
    {

    }

    #region IPictureMotionController

    public void Initialize()
    {

    }

    public void StartMotionToTarget(Vector3 targetAnchor)
    {
        if (m_Animator != null)
        {
            m_Animator.SetTrigger(BEGIN_ANIMATION);
        }
    }

    public bool StartNext()
    {
        if(m_Animator!=null)
        {
            // normalizedTime counts played cycles of the current state, so with the default 0.1
            // the next container may start once a tenth has played.
            return m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime > TimeToStartNextAnimation;
        }
        return true;
    }

    public bool Complete()
    {
        if (m_Animator != null)
        {
            return m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f;
        }
        return true;
    }
    #endregion
}
