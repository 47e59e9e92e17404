/*
 * Plays the calendar animators one after another, one per return day. Entering starts the first;
 * each update advances once the current calendar finishes. After the last one, it fires the
 * day-count-complete trigger.
 */
using UnityEngine;

public class BigSpinCountTheDayState : StateMachineBehaviour
{
    private int calendarIndex;
    private int baseStateHash;

    private int numDays = 1;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        calendarIndex = 0;
        baseStateHash = Animator.StringToHash("CalendarDim");
        numDays = BigSpinDataModel.ReturnDays;

        // The day count is clamped to the calendar count and raised to at least 1. For example,
        // ReturnDays 9 with 7 calendars gives 7, and ReturnDays 0 gives 1.
        if(numDays > BigSpinDataModel.CalendarAnims.Count)
        {
            numDays = BigSpinDataModel.CalendarAnims.Count;
        }

        if(numDays < 1)
        {
            numDays = 1;
        }

        StartNextAnimation();
	}

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(calendarIndex >= numDays || calendarIndex < 0)
        {
            animator.SetTrigger(BigSpinAnimationParameters.DAY_COUNT_COMPLETE_TRIGGER);
            return;
        }

        AnimatorStateInfo curInfo = BigSpinDataModel.CalendarAnims[calendarIndex].GetCurrentAnimatorStateInfo(0);

        // The hash test keeps a calendar that has not yet left CalendarDim from counting as
        // finished just because that state's normalizedTime is at or past 1.
        if (curInfo.shortNameHash != baseStateHash && curInfo.normalizedTime >= 1.0f)
        {
            calendarIndex++;
            StartNextAnimation();
        }
    }

    private void StartNextAnimation()
    {
        if (calendarIndex < numDays)
        {
            // Only the last counted calendar gets IsToday true: with numDays 3, indexes 0 and 1
            // get false and index 2 gets true.
            BigSpinDataModel.CalendarAnims[calendarIndex].SetBool("IsToday", (calendarIndex + 1) == numDays);
            BigSpinDataModel.CalendarAnims[calendarIndex].SetTrigger("StartAnimation");
        }
    }
}
