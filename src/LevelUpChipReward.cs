/*
 * Level-up chip award dialog; the amount comes from an AwardLevelUpChips message. The OK path adds
 * the chips, spawns chip visuals, hides both buttons and dismisses after CloseDelay seconds. The X
 * path deposits the chips through SlotCredits and dismisses at once.
 */
using UnityEngine;
using System.Collections;

public class LevelUpChipReward : AnimateOutLevelUpDialog {
    [SerializeField] TMPro.TextMeshPro chipText;
    [SerializeField] Transform ChipSpawnPosition;
    [SerializeField] GameObject OKButtonObj;
    [SerializeField] GameObject XButtonObj;
	[SerializeField] float CloseDelay = 2.0f;

	int chipsAward;
    int chipsAwardRemaining;
    bool m_bBeginChipRolldown = false;

    public override void AddMessage(MessageSystem.BaseMessage msg) {
		base.AddMessage(msg);
		
		if (message is MessageSystem.AwardLevelUpChips) {
			UpdateChipText((message as MessageSystem.AwardLevelUpChips).ChipAward);
            chipsAwardRemaining = chipsAward = (message as MessageSystem.AwardLevelUpChips).ChipAward;
		}
	}

    public void OnClick() {
        PersistentDataManager.ModifyChipCount(chipsAward);
        PersistentObjects.Instance.SpawnChipPrefabs(ChipSpawnPosition.position, chipsAward);

		if (null != OKButtonObj) {
			OKButtonObj.SetActive(false);
		}

		if (null != XButtonObj) {
			XButtonObj.SetActive(false);
		}

		StartCoroutine(WaitForChipRollUp());
	}

	public void OnX() {
		SlotCredits.depositCredits(chipsAward);
		DismissDialog();
	}
	
	public IEnumerator WaitForChipRollUp() {
		yield return new WaitForSeconds(CloseDelay);
		DismissDialog();
	}

	public override void DismissDialog() {
		base.DismissDialog();
	}

	void UpdateChipText(int amount) {
        if (null != chipText) {
		    // {0:N0} groups thousands with no decimals, so 25000 shows as 25,000 in an en-US
		    // culture.
		    chipText.SetText(string.Format("{0:N0}", amount));
        }
	}
}
