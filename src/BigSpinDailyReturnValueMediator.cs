/*
 * Shows the daily return reward for the serialized day as a formatted number in a TextMeshPro
 * component on the same object. Start caches the component and the reward. Update asks
 * LevelRewardManager again every frame and rewrites the text only when the value differs.
 */
using UnityEngine;

public class BigSpinDailyReturnValueMediator : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        DailyReturnValueTextField = GetComponent<TMPro.TextMeshPro>();
        m_iDailyReturnReward = LevelRewardManager.GetDailyRewardForLevelAndDay( (int)DayCount );
        UpdateString();
    }

    // Update is called once per frame
    void Update()
    {
        if( m_iDailyReturnReward != LevelRewardManager.GetDailyRewardForLevelAndDay( (int)DayCount ) )
        {
            m_iDailyReturnReward = LevelRewardManager.GetDailyRewardForLevelAndDay( (int)DayCount );
            UpdateString();
        }
    }

    private TMPro.TextMeshPro DailyReturnValueTextField;
    private int m_iDailyReturnReward;
    [SerializeField]
    private uint DayCount = 1;
    private string m_sDailyReturnRewardString = "0";


    private void UpdateString()
    {
        // "N0" adds group separators and drops decimals, e.g. 12500 becomes "12,500" under an
        // English culture.
        m_sDailyReturnRewardString = m_iDailyReturnReward.ToString( "N0" );

        if( DailyReturnValueTextField != null )
        {
            DailyReturnValueTextField.SetText( m_sDailyReturnRewardString );
        }
    }
}
