using UnityEngine;

public class BigSpinCalendarManager : MonoBehaviour {
    // Use this for initialization
    void Start()
    {
        Animator[] animsInChildren = GetComponentsInChildren<Animator>();
        foreach( Animator anim in animsInChildren )
        {
            // Only Animators on layer 0 that contain a "CalendarDim" state are treated as calendar
            // animations.
            if (anim.HasState(0, Animator.StringToHash("CalendarDim")))
            {
                BigSpinDataModel.CalendarAnims.Add( anim );
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
