/*
 * One selectable tile in the pick bonus, showing its Spins value as text. A click while CanClick
 * is true raises OnPicked, locks the tile, enables its Animator and plays the pick sound.
 * OnAnimationComplete then raises OnPickAnimComplete, so the dialog can add this tile's Spins to
 * the total.
 */
using UnityEngine;

public class BonusPickButton : MonoBehaviour
{
    [SerializeField] TextContainer SpinNumberContainer;

    uint _spins;
    bool _canClick = true;

    public uint Spins
    {
        get
        {
            return _spins;
        }
        set
        {
            _spins = value;
            Refresh();
        }
    }

    public event System.Action<BonusPickButton> OnPicked;
    public event System.Action<BonusPickButton> OnPickAnimComplete;

    public bool CanClick
    {
        get
        {
            return _canClick;
        }
        set
        {
            _canClick = value;
        }
    }

    public void Refresh()
    {
        if (SpinNumberContainer != null)
        {
            SpinNumberContainer.SetText(Spins.ToString());
        }
    }

    void OnClick()
    {
        if (!CanClick)
        {
            return;
        }

        // OnPicked runs before this tile locks itself, so the listener can lock every tile,
        // including this one, within the same click.
        if (OnPicked != null)
        {
            OnPicked(this);
        }

        CanClick = false;
        GetComponent<Animator>().enabled = true;
        SFXPlayer.Instance.PlayClip(BonusGameSounds.Instance.GetBonusPickSound());
    }

    void OnAnimationComplete()
    {
        Debug.Log("Animation Complete!");
        if (OnPickAnimComplete != null)
        {
            OnPickAnimComplete(this);
        }
    }

    void Start ()
    {
    }

    void Update ()
    {
    }
}
