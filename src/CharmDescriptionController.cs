/*
 * Shows a charm's active duration, recharge time and scope on three text meshes, and plays
 * Animator triggers when the shown charm changes. Assigning Charm fires "Disable" if one was
 * already shown, then "Enable"; the text is rewritten only in OnEnable, from whichever charm is
 * stored then.
 */
using UnityEngine;

public class CharmDescriptionController : MonoBehaviour {
	
	[SerializeField]private tk2dTextMesh UseText;
	[SerializeField]private tk2dTextMesh RechargeText;
	[SerializeField]private tk2dTextMesh ScopeText;
	
	private const int SECONDS_IN_MINUTE = 60;
	private const int SECONDS_IN_HOUR = 3600;
	private const int SECONDS_IN_DAY = 86400;
	
	public Charm Charm{
		set{
			// Casting to object compares references only and skips any overloaded equality, so
			// reassigning the same charm plays no animation.
			if((object)_charm != (object)value){
				
				if(_charm != null){
					StartOutro();
				}
				
				StartIntro();
				
				_charm = value;
			}
		}
		get{
			return _charm;
		}
	}
	
	private Animator animator;
	
	private void Awake(){
		animator = GetComponent<Animator>();
	}
	
	private void StartOutro(){
		animator.SetTrigger("Disable");
	}
	
	private void StartIntro(){
		animator.SetTrigger("Enable");
	}
	
	private Charm _charm;
	
	private void OnEnable(){
		RefreshText();
	}
	
	private void RefreshText(){
		// Leaves the text untouched until a charm has been assigned.
		if(_charm == null){
			return;
		}
		
		UseText.text = ConvertToMostSignificantTime(_charm.CharmBonus.Duration) + "\nActive";
		UseText.Commit();
		
		RechargeText.text = ConvertToMostSignificantTime(_charm.TimeBetweenUses) + "\nRecharge";
		RechargeText.Commit();
		
		ScopeText.text = _charm.CharmBonus.GetScopeString();
		ScopeText.Commit();
	}
	
	private string ConvertToMostSignificantTime(int durationSeconds){
		string durationString = string.Empty;
		
		// Picks the largest unit that fits and truncates the rest, so 5400 seconds gives "1 Hr"
		// and 172800 gives "2 Day"; zero or negative input falls through to seconds.
		if(durationSeconds >= SECONDS_IN_DAY){
			durationString = FormatDivision(durationSeconds, SECONDS_IN_DAY, " Day");
		}else if(durationSeconds >= SECONDS_IN_HOUR){ 
			durationString = FormatDivision(durationSeconds, SECONDS_IN_HOUR, " Hr");
		}else if(durationSeconds >= SECONDS_IN_MINUTE){
			durationString = FormatDivision(durationSeconds, SECONDS_IN_MINUTE, " Min");
		}else{
			durationString = FormatDivision(durationSeconds, 1, " Sec");
		}
		
		return durationString;
	}
	
	private string FormatDivision(int durationSeconds, int divisorSeconds, string unit){
		return (durationSeconds/divisorSeconds) + unit;
	}
}
