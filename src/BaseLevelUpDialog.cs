/*
 * Base for level-up dialogs: it keeps the command message it was built for and plays optional
 * sounds on creation and dismissal. On dismissal it calls the message's callback with null and
 * destroys its object after destroyDelayTime seconds.
 */
using UnityEngine;

// An abstract wrapper for the different level up dialog boxes

public abstract class BaseLevelUpDialog : MonoBehaviour {
    [SerializeField] AudioClip DialogCreatedAudio;
    [SerializeField] AudioClip DialogDismissedAudio;

	protected MessageSystem.BaseMessage message;
	/// <summary>
	/// Stays 0 unless a subclass sets it before calling base.DismissDialog, which makes the destroy
	/// immediate.
	/// </summary>
	protected float destroyDelayTime = 0.0f;

    public virtual void AddMessage(MessageSystem.BaseMessage msg) {
        message = msg;
    }

	public virtual void DismissDialog() {
		if (null != message && null != message.Callback) {
			message.Callback(null);
		}

		if (null != DialogDismissedAudio) {
			SFXPlayer.Instance.PlayClip(DialogDismissedAudio);
		}
		Destroy(gameObject, destroyDelayTime);
	}
	
	protected virtual void Start()
	{   
        if(null != DialogCreatedAudio) {
            SFXPlayer.Instance.PlayClip(DialogCreatedAudio);
        }
	}
}
