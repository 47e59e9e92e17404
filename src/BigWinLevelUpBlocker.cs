/*
 * Blocks level-up dialogs while its object is active until DelayForSeconds have passed since
 * enabling; disabling resets the flag, and an inactive object never blocks.
 */
using UnityEngine;
using System.Collections;

public class BigWinLevelUpBlocker : BaseLevelUpBlocker {

	bool m_bReadyForLevelUp = false;

	[SerializeField]
	float DelayForSeconds = 1.5f;

	void OnEnable() {
		m_bReadyForLevelUp = false;

		StartCoroutine(DelayForLevelUp(DelayForSeconds));
	}

	void OnDisable() {
		m_bReadyForLevelUp = false;
	}

	public override bool CanDisplayLevelUp() {
		return !gameObject.activeSelf || m_bReadyForLevelUp;
	}

	IEnumerator DelayForLevelUp(float delaySeconds) {
		yield return new WaitForSeconds(delaySeconds);

		m_bReadyForLevelUp = true && gameObject.activeSelf;
	}
}
