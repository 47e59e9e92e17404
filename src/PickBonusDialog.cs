/*
 * Runs the pick bonus. Start spawns numberOfButtons tiles, gives each a random value drawn from a
 * copy of pickValues, and listens to their pick and animation events. Clicks count down
 * numberOfPicks and lock all tiles at zero. Finished animations add each tile's Spins and count
 * down picksToComplete, and the last one shows the total and the collect button. CollectSpins then
 * gives the spins to the free spinner and resumes it.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;

public class PickBonusDialog : MonoBehaviour
{
    const string TotalTextTemplate = "Total FREE Spins: {0}";
    const string PickTextTemplate = "Pick {0} and win!";

    [SerializeField] GameObject PickButtonPrefab;
    [SerializeField] uint numberOfPicks;
    [SerializeField] uint numberOfButtons;

	uint picksToComplete;

    [SerializeField] uint[] pickValues = new uint[]{2,2,2,2,2,3,3,3,3,5,5,10,10,15,20};

    [SerializeField] Transform ButtonContainer;
    [SerializeField] SlotFreeSpinner FreeSpinner;
    [SerializeField] GameObject CollectButton;
    [SerializeField] TextContainer TotalText;
    [SerializeField] GameObject Transition;
    [SerializeField] GameObject Frame;

    uint totalFreeSpins;

    List<BonusPickButton> PickButtons = new List<BonusPickButton>();

    /// <summary>
    /// Banner ads are hidden while the dialog is enabled and shown again when it is disabled.
    /// </summary>
    void OnEnable()
    {
        AdManager.Instance.HideBannerAds();
    }

    void OnDisable()
    {
        AdManager.Instance.ShowBannerAds();
    }

    void UpdateTotal()
    {
        TotalText.SetText(string.Format(TotalTextTemplate, totalFreeSpins));
    }

	// Use this for initialization
	void Start ()
    {
        // Drawing from a copy leaves the serialized pickValues array intact.
        List<uint> pickValueList = new List<uint>(pickValues);
	    for(int i = 0; i < numberOfButtons; i++)
        {
            GameObject buttonObj = Instantiate(PickButtonPrefab) as GameObject;
            buttonObj.SetParent (ButtonContainer);
            BonusPickButton pickButton = buttonObj.GetComponent<BonusPickButton>();
            pickButton.Spins = pickValueList.PopRand<uint>();
            pickButton.OnPicked += OnPick;
            pickButton.OnPickAnimComplete += OnPickAnimComplete;
            PickButtons.Add(pickButton);
        }

        CollectButton.SetActive (false);

        TotalText.SetText(string.Format(PickTextTemplate, numberOfPicks));
	    // Kept apart from numberOfPicks, so the total waits for the last animation rather than the
	    // last click.
	    picksToComplete = numberOfPicks;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnPick(BonusPickButton button)
    {
        numberOfPicks--;    

        if(numberOfPicks <= 0)
        {
            foreach(BonusPickButton pickButton in PickButtons)
            {
                pickButton.CanClick = false;
            }
        }      
    }

    void OnPickAnimComplete(BonusPickButton button)
    {
        // Example: with three picks worth 2, 5 and 10, the final text is "Total FREE Spins: 17".
        totalFreeSpins += button.Spins;
		picksToComplete--;

		if (picksToComplete <= 0) {
			FinishPicking ();
		}
    }

	void FinishPicking()
	{
		UpdateTotal ();
		CollectButton.SetActive (true);
	}

    void CollectSpins()
    {
        SlotFreeSpinner spinner = FindObjectOfType<SlotFreeSpinner>();
        spinner.AddFreeSpins(totalFreeSpins);
        // Unpausing undoes the pause BonusListener applied when the bonus began.
        spinner.PauseFreespins(false);
        Transition.SetActive(true);
        Invoke("HideFrame", 0.5f);
        Destroy(gameObject, 1.0f);
    }

    void HideFrame()
    {
        Frame.SetActive(false);
    }
}
