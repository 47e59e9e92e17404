/*
 * A dialog with a title, a message and one button that reports its lifecycle through events. Show
 * raises OnShowEvent from the callback given to Present. Hide, Accept and Reject all go through
 * Dismiss and raise OnDismissEvent; Accept and Reject then raise OnAcceptEvent with true or false.
 * OnUpdateEvent runs on every frame the component updates.
 */
using UnityEngine;

public class MessageDialog : DialogInterface 
{
    public delegate void DialogEvent();
    public delegate void DialogAcceptEvent(bool Accepted);
    public event DialogEvent OnDismissEvent;
    public event DialogAcceptEvent OnAcceptEvent;
    public event DialogEvent OnShowEvent;
    public event DialogEvent OnUpdateEvent;
    [SerializeField] private TextContainer TitleContainer;
    [SerializeField] private TextContainer MessageContainer;
    [SerializeField] private TextContainer ButtonLabelContainer;    
    private string _message;
    public string Message 
    { 
        get 
        { 
            return _message; 
        } 

        // Stores the text even with no container assigned, so the getter still returns it.
        set
        {
            _message = value;
            if (MessageContainer != null)
            {
                MessageContainer.SetText(_message);
            }
                       
        }
    }
    private string _title;
    public string Title
    {
        get
        {
            return _title;
        }
        set
        {
            _title = value;
            if (TitleContainer != null)
            {
                TitleContainer.SetText(_title);
            }
        }
    }

    void Update()
    {
        if (OnUpdateEvent != null)
        {
            OnUpdateEvent();
        }
    }

    /// <summary>
    /// Unlike Accept and Reject, Hide never raises OnAcceptEvent.
    /// </summary>
    public override void Hide()
    {
        Dismiss(() =>
        {
            if (OnDismissEvent != null)
            {
                OnDismissEvent();
            }
        });
    }
    public void Reject()
    {
        Dismiss(() =>
        {
            // Dismiss listeners run before the accept result is reported.
            if (OnDismissEvent != null)
            {
                OnDismissEvent();
            }
            if (OnAcceptEvent != null)
            {
                OnAcceptEvent(false);
            }
        });
    }
    public void Accept()
    {
        Dismiss(() =>
        {
            if (OnDismissEvent != null)
            {
                OnDismissEvent();
            }
            if (OnAcceptEvent != null)
            {
                OnAcceptEvent(true);
            }
        });
    }
    public override void Show()
    {
        Present(() =>
        {
            if (OnShowEvent != null)
            {
                OnShowEvent();
            }
        });
    }
}
