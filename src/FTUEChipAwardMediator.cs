using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Welcome screen for a new player: hides its popups until the game scene loads, grants the
/// starting chips once on click, then fades itself out and destroys itself.
/// </summary>
public class FTUEChipAwardMediator : MonoBehaviour
{
    [SerializeField]
    private TMPro.TextMeshPro StartingChipAwardText;

    [SerializeField]
    private Transform ChipSpawnLocation;

    [SerializeField]
    private GameObject persistentObjectsPrefab;

    [SerializeField]
    private GameObject[] PopUpGOs;

    [SerializeField]
    private BoxCollider InputBlocker;

    [SerializeField]
    //The ammount of time to wait before fading out the player
    private float FadeDelaySeconds = 0.7f;

    private CanvasGroup gamePhaseCanvasGroup;

    private Animator anim;

    private bool m_bLetsPlayClicked;
       
    // Use this for initialization
    void Start()
    {
        if (PopUpGOs != null)
        {
            foreach (GameObject PopUp in PopUpGOs)
            {
                PopUp.SetActive(false);
            }
        }

        anim = GetComponent<Animator>();

       
    }
	
	// Update is called once per frame
	void Update () 
    {
        // The lookup runs each frame until a CanvasGroup is found, so interaction stays off from
        // the first frame the slot game exists until the player clicks.
        if(gamePhaseCanvasGroup == null)
        {
            //We can't get a hold of the canvas group when we awake, so the first time we get a chance in the update we find the top parent canvas group in hierarchy
            //Then we disable the interaction for it until we are ready for input
            CallaZa.SlotBehavior mainInputCanvasGroup = FindObjectOfType(typeof(CallaZa.SlotBehavior)) as CallaZa.SlotBehavior;

            if(mainInputCanvasGroup != null)
            {
                gamePhaseCanvasGroup = mainInputCanvasGroup.gameObject.GetComponent<CanvasGroup>();

                if( gamePhaseCanvasGroup != null )
                {
                    gamePhaseCanvasGroup.interactable = false;
                }
            }
        }

        if(StartingChipAwardText != null)
        {
            // Rewritten every frame, so the label follows any later change to InitialChipValue; N0
            // gives group separators and no decimals.
            StartingChipAwardText.text = String.Format("{0:N0}",PersistentDataManager.InitialChipValue);
        }
	}

    public void OnLetsPlayClicked()
    {
        // The flag is set before any chip change, so a second click can never grant chips twice.
        if(!m_bLetsPlayClicked)//This prevents multiple hits to the button and crashes the game
        {
            InputBlocker.enabled = false;

            m_bLetsPlayClicked = true;

            // Clearing AwardStartingChips right after the grant keeps a later pass through this
            // screen from paying again.
            if (LoginManager.AwardStartingChips)
            {
                PersistentDataManager.ModifyChipCount(PersistentDataManager.InitialChipValue);
                LoginManager.AwardStartingChips = false;
            }
            else
            {
                //hotween issue for exp counter jumping round after the first spin, this is a quick workaround
                PersistentDataManager.AddEXP(0);
                PersistentDataManager.ModifyChipCount(0);
            }

            // The same UTC time goes to the save blob and the daily spin cache, so both count the
            // next reward from this click.
            PersistentDataManager.AddBlobData(SaveDataKeys.BlobID, SaveDataKeys.lastRewardKey, DateTime.UtcNow.ToString("s"));
            DailySpinWatcher.UpdateCachedTime(DateTime.UtcNow.ToString("s"));
            BigSpinDataModel.DoDailySpin = false;

            // Chip effects are sized by InitialChipValue even on the branch that adds zero chips.
            PersistentObjects.Instance.SpawnChipPrefabs(ChipSpawnLocation.position,PersistentDataManager.InitialChipValue);

            // Without an Animator the fade never runs, so the FTUE state is never set complete and
            // the object is not destroyed.
            if (anim != null)
            {
                StartCoroutine(FadeOutAfterDelay());
            }

            
            

            //Re-enable IO options for canvas
            if (gamePhaseCanvasGroup != null)
            {
                // Stays false if no CanvasGroup was found before the click.
                gamePhaseCanvasGroup.interactable = true;
            }
        }  
    }

    private IEnumerator FadeOutAfterDelay()
    {
        yield return new WaitForSeconds(FadeDelaySeconds);

        anim.SetTrigger("FadeOut");

        PersistentDataManager.SetFTUEState(PersistentDataManager.FTUEStates.FTUE_COMPLETE);

        // One extra second past the next state's length lets the fade finish before destruction.
        float destroyDelay = anim.GetNextAnimatorStateInfo(0).length + 1;

        Destroy(this.gameObject, destroyDelay);
    }

    void OnLevelWasLoaded()
    {
        // Popups show only once the SuperSevens scene is active; the lobby bundle is fetched ahead
        // only when bundle definitions are ready.
        if (SceneManager.GetActiveScene().name == "SuperSevens")
        {

            if (PopUpGOs != null)
            {
                foreach (GameObject PopUp in PopUpGOs)
                {
                    PopUp.SetActive(true);
                }
            }

            //Since we are skipping the lobby, we must reinstantiate this object

            if (FindObjectOfType<PersistentObjects>() == null)
            {
                Instantiate(persistentObjectsPrefab);
            }

            if (BundleDefinitionManager.ready)
            {
                //Cache off the lobby scene so we can load it later
                LobbyBundleHelper.loadAssetBundleAsync(
                BundleDefinitionManager.LobbyDefinition.URL,
                 BundleDefinitionManager.LobbyDefinition.Version,
                 null,
                 null);
            }
        }
    }
}
