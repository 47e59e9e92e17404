using UnityEngine;

public class DailyReturnWatcher : MonoBehaviour
{
    /// <summary>
    /// Starts at zero so the first Update records the play time at once, then every 60 seconds.
    /// </summary>
    private float m_fUpdateReturnWatcher = 0.0f;
    private readonly float UPDATE_SECONDS = 60;

	// Use this for initialization
	private void Start ()
    {
	    
	}
	
	// Update is called once per frame
	private void Update ()
    {
        m_fUpdateReturnWatcher -= Time.deltaTime;
        if (m_fUpdateReturnWatcher <= 0.0f)
        {
            // Reset to the full interval, so any overshoot past zero is dropped.
            m_fUpdateReturnWatcher = UPDATE_SECONDS;
            PersistentDataManager.UpdateLastPlayedTime();
        }
	}
}
