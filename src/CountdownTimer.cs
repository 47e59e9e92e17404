/*
 * Shows a whole-second countdown from Timer in a TextMeshPro label each time the object is
 * enabled, and deactivates the object when it reaches 0.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshPro))]
public class CountdownTimer : MonoBehaviour 
{
    [SerializeField]
    private int Timer;
    private float StartingTimestamp;
    private TextMeshPro text;
    private int _CurrentTimer = -1;
    private int CurrentTimer
    {
        get
        {
            return _CurrentTimer;
        }
        set
        {
            if (value != _CurrentTimer)
            {
                _CurrentTimer = value;
                if (text != null)
                {
                    text.SetText(_CurrentTimer.ToString());
                }
            }
        }
    }

    void Awake()
    {
        text = this.GetComponent<TextMeshPro>();
    }

    void OnEnable()
    {
        CurrentTimer = Timer;
        StartingTimestamp = Time.time;
    }

    void OnDisable()
    {
        // Resetting to -1 makes the next OnEnable redraw Timer even if it equals the last shown
        // value.
        CurrentTimer = -1;
    }

    void Update()
    {
        // Example: Timer 10 with 3.7 s elapsed gives 10 - 3 = 7; the setter redraws the text only
        // when the number changes.
        CurrentTimer = Timer - Mathf.FloorToInt(Time.time - StartingTimestamp);
        if (CurrentTimer == 0)
        {
            gameObject.SetActive(false);
        }
    }
}
