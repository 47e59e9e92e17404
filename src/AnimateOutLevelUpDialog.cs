using UnityEngine;

public class AnimateOutLevelUpDialog : BaseLevelUpDialog {
	protected Animator anim;
	public float postAnimDestroyDelay = 0.5f;

	public virtual void OnEnable() {
		anim = GetComponent<Animator>();
	}

	public override void DismissDialog() {
		if (null != anim) {
			anim.SetTrigger("AnimateOut");

			// there's a case of flakiness where you can get the state info before the animator starts to do anything
			// so that this call returns the wrong time, but I haven't found a solution for that other than not dismissing the dialog
			// after starting the animation
			destroyDelayTime = anim.GetNextAnimatorStateInfo(0).length + postAnimDestroyDelay;
		}
		base.DismissDialog();
	}
}
