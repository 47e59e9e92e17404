/*
 * Reads the Animator's current clip info on layer 0 at Awake, including in edit mode, and discards
 * it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RelativeTransformAnimation : MonoBehaviour 
{
	void Awake()
	{
		Animator animator = GetComponent<Animator>();
		if(animator != null)
		{
			animator.GetCurrentAnimatorClipInfo(0);
		}
	}
	
	void Update () 
	{
		
	}
}
