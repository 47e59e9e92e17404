/*
 * Shows the first charm named in an AwardNewCharm message: its sprite, its display name and frames
 * describing its chips-won and VIP bonuses. Clicking activates the charm, ignoring any exception,
 * and then dismisses. SetDisplayToCharm is virtual so the unlocked-charm subclass can reuse it for
 * purchase messages.
 */
using UnityEngine;

public class LevelUpNewCharm : AnimateOutLevelUpDialog {
    [SerializeField] tk2dSprite charmImage;
    [SerializeField] TMPro.TextMeshPro charmNameTMP;
    [SerializeField] GameObject chipFrame;
    [SerializeField] GameObject vipFrame;

    Charm charm;
    SKU charmSku;

    public override void AddMessage(MessageSystem.BaseMessage msg) {
		base.AddMessage(msg);
		
		if (message is MessageSystem.AwardNewCharm) {
			var newCharmMessage = message as MessageSystem.AwardNewCharm;
			string[] newCharms = newCharmMessage.NewCharms;
			// Only the first charm is displayed; a null or empty list leaves the dialog unfilled.
			if (null != newCharms && newCharms.Length > 0) {
                SetDisplayToCharm(CharmManager.GetCharm(newCharms[0]));
            }
		}
	}

	public void OnClick() {
        try {
            if (null != charm) {
                CharmManager.ActivateCharm(charm.Name);
            }
        } catch (System.Exception) {
        }
		DismissDialog();
	}

    protected virtual void SetDisplayToCharm(Charm charmToDisplay) {
        charm = charmToDisplay;
        if (null != charm) {
            if (null != charmImage) {
        	    charmImage.SetSprite(charm.Image);
            }

            if (null != charmNameTMP) {
        	    charmNameTMP.SetText(charm.DisplayName);
            }

            bool bHasChipsWonBonus = false;
            bool bHasVipBonus = false;

            if (null != chipFrame) {
                TMPro.TextMeshPro chipTMP = chipFrame.GetComponentInChildren<TMPro.TextMeshPro>();

                // If several positive CHIPS_WON entries exist, the last one's text remains; {0:P0}
                // shows a fraction as a whole percent, so 0.25 reads as 25%.
                foreach (var kv in charm.CharmBonus.Effects) {
                    if (Boost.EffectType.CHIPS_WON == kv.Key && 0.0f < kv.Value) {
                        chipTMP.SetText(string.Format("Win {0:P0} more chips with every payout!", kv.Value));
                        bHasChipsWonBonus = true;
                    }
                }
                
                chipFrame.SetActive(bHasChipsWonBonus);
            }

            if (null != vipFrame) {
                TMPro.TextMeshPro vipTMP = vipFrame.GetComponentInChildren<TMPro.TextMeshPro>();
                foreach (var kv in charm.CharmBonus.Effects) {
                    if (Boost.EffectType.VIP == kv.Key && 0.0f < kv.Value) {
                        vipTMP.SetText(string.Format("Earn {0:P0} more VIP with every bet!", kv.Value));
                        bHasVipBonus = true;
                    }
                }

                vipFrame.SetActive(bHasVipBonus);
            }

            // With only a VIP bonus, the VIP frame is moved to the hidden chip frame's position.
            if (bHasVipBonus && !bHasChipsWonBonus) {
                vipFrame.transform.position = chipFrame.transform.position;
            }
        }
    }
}
