/*
 * Shows the backend balance in a TextMeshPro label. Increases count upward over roughly the length
 * of an audio clip, and decreases show immediately. Nothing updates until PlayerInfo reports it is
 * loaded.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMPro.TextMeshProUGUI))]
public class UpdateProTextMeshWithBalance : MonoBehaviour
{
    [SerializeField] AudioClip increaseBankroll;
    [SerializeField] float rollupFactor;
    [SerializeField] public PlayerDataController PlayerInfo;

	private long m_chipCount;
    TextMeshProUGUI mesh;
    long animatingAmount;
    bool playingSound;
    
    // Use this for initialization
    void Start() 
    {
        mesh = GetComponent<TextMeshProUGUI>();
        m_chipCount = BackendFactory.GetBackendInstance().GetCurrentBalance();
		Debug.Log (m_chipCount);
        this.animatingAmount = m_chipCount;
        UpdateText(m_chipCount);
    }

    void LateUpdate()
    {
        if (!PlayerInfo.IsLoaded)
            return;
            
        if (animatingAmount < m_chipCount)
        {
            if (!playingSound)
            {
                playingSound = true;

                // find rollup to time of audio
                rollupFactor = (m_chipCount - animatingAmount)/increaseBankroll.length;
            }

            long increment = (long)(rollupFactor * Time.smoothDeltaTime);
            animatingAmount += increment;

            // Clamps overshoot. An increment truncated to 0 (rate times delta below 1) would stall
            // the count, so it snaps to the target instead.
            if (animatingAmount > m_chipCount || increment == 0)
            {
                animatingAmount = m_chipCount;
            }

            UpdateText(animatingAmount);
        }
        else
        {
            // Clearing the latch lets the next increase recompute its rate.
            playingSound = false;

			int newAmount = 0;
			newAmount = BackendFactory.GetBackendInstance().GetCurrentBalance();

            // if value increased
            if (newAmount > m_chipCount)
            {
                // Starts the rollup from the previously shown total.
                animatingAmount = m_chipCount;

                m_chipCount = newAmount;
            }
            else if (newAmount < m_chipCount)
            {
                animatingAmount = newAmount;

                m_chipCount = newAmount;
            }

            UpdateText(animatingAmount);

        }
        
    }
    
    void UpdateText(long chips)
    {
        // For example, 1234567 shows as "1,234,567" and zero shows as "0".
        mesh.text = chips.ToString("#,##0");
    }
}
