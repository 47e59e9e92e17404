/*
 * Shows the equipped charm on a button and keeps it current. OnEnable syncs the frame, sprite,
 * name and countdown with CharmManager and subscribes to its charm-change and bonus events. Update
 * counts down the active bonus and fires the running-out warning. It also re-applies the sprite
 * with a normal or grey shader, depending on whether the bonus applies in the current scene. A
 * charm tooltip appears on a click outside the lobby, or as a prompt when nothing is equipped but
 * a charm could be. Any mouse release outside the tooltip's collider closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LuckCharmButton : MonoBehaviour
{
    [SerializeField]
    private GameObject EmptyFrame;
    
    [SerializeField]
    private GameObject EquippedFrame;
    
    [SerializeField]
    private tk2dSprite CharmSprite;
    
    [SerializeField]
    private TextContainer DescriptionField;
    
    [SerializeField]
    private TimeContainer CountdownTimer;
    
    [SerializeField]
    private int CharmExpireWarningSeconds = 10;
    
    private Animator CharmAnimator;
    
    [SerializeField]
    private Shader GreyShader;

	[SerializeField]
	private GameObject toolTipManagerPrefab;
	
	[SerializeField]
	private Animator CharmExpireAnimator;
	
	[SerializeField]
	private GameObject ChipBonusTextPrefab;
	
	[SerializeField]
	private GameObject ExpBonusTextPrefab;
	
	[SerializeField]
	private AudioClip CharmReactChipSound;
	
	[SerializeField]
	private AudioClip CharmReactExpSound;
	
	
	private CharmToolTipManager toolTipManager;
	
	private bool toolTipClosedThisFrame;
	
	private Shader NormalShader;
	
	/// <summary>
	/// Filled lazily by mRenderer on first use and cached after that.
	/// </summary>
	private MeshRenderer _renderer;
	private MeshRenderer mRenderer {
		get {
			if(_renderer == null) _renderer = CharmSprite.gameObject.GetComponent<MeshRenderer>();
			return _renderer;
		}
	}
	
    private void Refresh()
    {
		// With nothing equipped, the sprite and shader are left as they were.
		if(CharmManager.EquippedCharm == null) return;

        // Grey marks a charm whose bonus does not apply in the active scene; Update runs this
        // every frame.
        if (CharmManager.EquippedCharm.CharmBonus.IsBoostInScope(SceneManager.GetActiveScene().name))
        {
			CharmSprite.SetSprite(-1);
			CharmSprite.SetSprite(CharmManager.EquippedCharm.Image);
			mRenderer.material.shader = NormalShader;
        }
        else
        {
			CharmSprite.SetSprite(-1);
			CharmSprite.SetSprite(CharmManager.EquippedCharm.Image);
			mRenderer.material.shader = GreyShader;
        }

    }

	// Use this for initialization
	void Start()
	{
        // Looked up by shader name once, and used to restore the normal look after greying.
        NormalShader = Shader.Find("tk2d/BlendVertexColor");
		CharmAnimator = CharmSprite.gameObject.GetComponent<Animator>();
		Refresh();
	}

	private void OnEnable()
	{
        // Syncs the button with the current charm before subscribing, since changes made while
        // disabled were never received.
        CharmChanged(CharmManager.EquippedCharm);
		CharmManager.OnCharmEffectExp += CharmReactExp;
		CharmManager.OnCharmEffectChips += CharmReactChip;
        CharmManager.OnCharmChanged += CharmChanged;
	}

	private void OnDisable()
	{
		CharmManager.OnCharmEffectExp -= CharmReactExp;
		CharmManager.OnCharmEffectChips -= CharmReactChip;
        CharmManager.OnCharmChanged -= CharmChanged;
		if(CharmAnimator != null && CharmAnimator.isInitialized) {
			CharmAnimator.ResetTrigger("CharmRunningOut");
			CharmAnimator.ResetTrigger("CharmExpired");
		}
		// Destroying the object is enough for later null checks, because Unity's equality treats a
		// destroyed object as null.
		if(toolTipManager != null)
		{
            Destroy(toolTipManager.gameObject);
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Cleared each frame, so the flag set by KillToolTip only blocks a Click in the same frame
		// as the release that closed the tooltip.
		toolTipClosedThisFrame = false;

        if(toolTipManager != null && Input.GetMouseButtonUp(0))
        {
            Collider2D col = toolTipManager.GetCollider();
            Vector2 touchPos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A raycast with a zero direction only tests the point itself.
            RaycastHit2D hit = Physics2D.Raycast(touchPos, Vector2.zero);

            if (!col || hit.collider != col)
            {
                KillToolTip();
            }
        }

        if (CharmManager.EquippedCharm != null && CharmManager.EquippedCharm.CharmBonus.ActiveSecondsRemaining() > 0)
		{
			int secsRemaining = CharmManager.EquippedCharm.CharmBonus.ActiveSecondsRemaining();
			CountdownTimer.Seconds = secsRemaining;
			// With the default of 10, the warning trigger is set every frame while 9 down to 1
			// seconds remain.
			if(secsRemaining < CharmExpireWarningSeconds)
			{
				CharmRunningOut();
			}
		}

		Refresh();
	}
	
	public void CharmReactExp(int amount)
	{   
		if(CharmAnimator != null && CharmAnimator.isInitialized) {
			CharmAnimator.SetTrigger("Play");
		}
		if(CharmReactExpSound != null) {
			SFXPlayer.Instance.PlayClip(CharmReactExpSound);
		}
		InstantiateTextPrefab(ExpBonusTextPrefab, amount);
	}
	
	public void CharmReactChip(int amount)
	{
		if(CharmAnimator != null && CharmAnimator.isInitialized) {
			CharmAnimator.SetTrigger("Play");
		}
		if(CharmReactChipSound != null) {
			SFXPlayer.Instance.PlayClip(CharmReactChipSound);
		}
		InstantiateTextPrefab(ChipBonusTextPrefab, amount);
	}
	
	private void InstantiateTextPrefab(GameObject prefab, int amount)
	{
		if(prefab != null)
		{
            // The popup is parented to the button and given the amount if it carries a
            // CharmBonusPopupMediator.
            GameObject newText = Instantiate(prefab) as GameObject;
            newText.transform.parent = gameObject.transform;
			CharmBonusPopupMediator mediator = newText.GetComponent<CharmBonusPopupMediator>();
			if(mediator != null)
			{
				mediator.SetBonusAmount(amount);
			}
		}
	}

	public void CharmRunningOut()
	{
		if(CharmExpireAnimator != null)
		{
			CharmExpireAnimator.SetTrigger("CharmRunningOut");
		}
	}
	
	public void ResetCharmRunningOut()
	{
		if(CharmExpireAnimator != null)
		{
			CharmExpireAnimator.ResetTrigger("CharmRunningOut");
			// Used when the charm is cleared: it drops any pending warning and plays the expired
			// state.
			CharmExpireAnimator.SetTrigger("CharmExpired");
		}
	}
	private void Click()
	{      
        // In the lobby the button opens the collection. Elsewhere it spawns a tooltip, unless one
        // is open or one was closed this frame by the same release.
        if(SceneManager.GetActiveScene().name == Lobby.SCENE_NAME)
        {
            // In Lobby so no games are available... Open collection window
            PersistentObjects.Instance.GetIAPDialog().OpenCollection();
        }
        //If there is no tooltip, spawn one.
		else if(toolTipManager == null && !toolTipClosedThisFrame)
		{
			if(toolTipManagerPrefab != null)
			{
				InstantiateTooltipManager();
			}
		}
	}

	private void OnLevelWasLoaded()
	{
        // After a scene load outside the lobby, prompts with a tooltip when nothing is equipped
        // but a charm could be.
        if (SceneManager.GetActiveScene().name != Lobby.SCENE_NAME && CharmManager.EquippedCharm == null && CharmManager.IsCharmAvailableToEquip() && toolTipManager == null)
		{
			InstantiateTooltipManager();
		}
	}

	private void InstantiateTooltipManager()
	{
		// Removes any existing tooltip first, so each button has at most one.
		KillToolTip();
		GameObject newToolTipManager = Instantiate(toolTipManagerPrefab) as GameObject;
		newToolTipManager.transform.position = gameObject.transform.position;
		// Offset 10 units along negative z from the button before parenting; setting the parent
		// keeps that world position.
		newToolTipManager.transform.Translate(new Vector3(0.0f, 0.0f, -10.0f));
		newToolTipManager.transform.parent = gameObject.transform;
		toolTipManager = newToolTipManager.GetComponent<CharmToolTipManager>();
		toolTipManager.SetCharmButton(this);
		// EquippedCharm may be null here, as in the scene-load prompt.
		toolTipManager.ShowToolTip(CharmManager.EquippedCharm);
	}

    private void CharmChanged(Charm curCharm)
	{  
		// An open tooltip just switches to the new charm, which may be null.
		if(toolTipManager != null)
		{
			toolTipManager.ShowToolTip(curCharm);
		}
		else if(SceneManager.GetActiveScene().name != Lobby.SCENE_NAME && 
			!PersistentObjects.Instance.GetIAPDialog().IsStoreShowing() &&
			curCharm == null && 
			CharmManager.IsCharmAvailableToEquip())
		{
			InstantiateTooltipManager();
		}
		
		// Null means unequipped, so the empty frame shows and the expiry animation resets.
		if(curCharm == null) {
			EquippedFrame.SetActive(false);
			EmptyFrame.SetActive(true);
			ResetCharmRunningOut();
		}
		else {
			EquippedFrame.SetActive(true);
			EmptyFrame.SetActive(false);
			CharmSprite.SetSprite(curCharm.Image);
			if(DescriptionField != null)
			{
				DescriptionField.SetText(curCharm.DisplayName);
			}
			if(CountdownTimer != null)
			{
				CountdownTimer.Seconds = curCharm.CharmBonus.ActiveSecondsRemaining();
			}
		}
    }

    public void KillToolTip()
    {
        if (toolTipManager != null)
        {
            Destroy(toolTipManager.gameObject);
            toolTipManager = null;
            // Set only when a tooltip was actually closed.
            toolTipClosedThisFrame = true;
        }
    }


}
