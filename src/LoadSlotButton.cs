/*
 * Lobby tile for a slot game whose asset bundles may have to be downloaded before it can be
 * played. Start finds the unlock level and the cache state from slotdef. Update re-checks the lock
 * while it is set, moves the progress bar during a download, and once the game is cached hides
 * both the bar and the min/max bet panel. Tapping an unlocked tile that is not cached starts
 * caching; tapping a cached one sets the variant and loads the scene. With a null slotdef the tile
 * shows a coming-soon overlay and ignores taps.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(tk2dSprite))]
public class LoadSlotButton : LobbyGridButton {
	
	public string slotSceneName { 
		get {
			return m_sSlotSceneName;
		}
		// Forwards the name to the bet panel when one is assigned.
		set {
			m_sSlotSceneName = value;
			if (minMaxBet != null)
			{
				minMaxBet.GameName = m_sSlotSceneName;
			}
		}
	}
	private string m_sSlotSceneName;
	
	/// <summary>
	/// Slot definition for this game.
	/// </summary>
	public LevelDefinition slotdef;
	
	/// <summary>
	/// Featured banner GameObject.
	/// </summary>
	[SerializeField]
	GameObject FeaturedBanner;
	
	/// <summary>
	/// Progress bar GameObject.
	/// </summary>
	[SerializeField]
	tk2dClippedSprite progressBar;
	
	/// <summary>
	/// Disabled sprite object.
	/// </summary>
	[SerializeField]
	GameObject disabledSprite;

	[SerializeField]
	GameObject LockedSprite;

	[SerializeField]
	TextContainer LockedLevel;
	
	[SerializeField]
	Color DisabledColor = Color.gray;
	
	[SerializeField]
	GameObject ComingSoonOverlay;
	
	[SerializeField]
	Shader NormalShader;
	
	[SerializeField]
	Shader GreyShader;

	[SerializeField]
	SlotDownloadMinMaxBetMediator minMaxBet;

	[SerializeField]
	GameObject goLeftNew;

	[SerializeField]
	GameObject goRightNew;

	[SerializeField]
	GameObject goTopNew;
	
	private MeshRenderer mRenderer;
	
	private tk2dSprite sprite;
	
	private bool _cached = false;

	private int unlockLevel = 0;
	private bool _locked = false;
	private bool _featured = false;
	private bool _leftNew = false;
	private bool _rightNew = false;
	private bool _topNew = false;
	private float _progress = 0.0f;

	/// <summary>
	/// Every set writes the unlock level onto the badge and recolors the tile, even if the value is
	/// unchanged; Update sets it each frame while the tile is locked.
	/// </summary>
	private bool Locked
	{
		get
		{
			return _locked;
		}
		set
		{
			_locked = value;
			if (_locked)
			{
				LockedLevel.SetText(unlockLevel.ToString());
				LockedSprite.SetActive(true);
			}
			else 
			{
				LockedSprite.SetActive(false);
			}
			UpdateColor();
		}
	}

	public bool Cached
	{
		get
		{
			return _cached;
		}
		// The disabled overlay shows only when the game is not cached, not locked and not
		// downloading.
		private set
		{
			_cached = value;
			if (_cached && !_locked)
			{
				disabledSprite.SetActive(false);
			}
			else if (slotdef.downloading || _locked)
			{
				disabledSprite.SetActive(false);
			}
			else
			{
				disabledSprite.SetActive(true);
			}
			UpdateColor();
		}
	}

	public bool Featured
	{
		get
		{
			return _featured;
		}
		set
		{
			_featured = value;
			if(FeaturedBanner != null) {
				FeaturedBanner.SetActive (_featured);
			}
		}
	}

	public bool LeftNew
	{
		get
		{
			return _leftNew;
		}
		set
		{
			_leftNew = value;
			if(goLeftNew != null) 
			{
				goLeftNew.SetActive (_leftNew);
			}
		}
	}

	public bool RightNew
	{
		get
		{
			return _rightNew;
		}
		set
		{
			_rightNew = value;
			if(goRightNew != null) 
			{
				goRightNew.SetActive (_rightNew);
			}
		}
	}

	public bool TopNew
	{
		get
		{
			return _topNew;
		}
		set
		{
			_topNew = value;
			if(goTopNew != null) 
			{
				goTopNew.SetActive (_topNew);
			}
		}
	}
	
	public int variant { get; set; }

	/// <summary>
	/// Three looks: cached and unlocked uses the normal shader in white; no slot definition uses
	/// the grey shader in white; anything else uses the normal shader tinted with DisabledColor.
	/// </summary>
	private void UpdateColor()
	{
		if (_cached && !_locked && slotdef != null)
		{
			GetComponent<MeshRenderer>().material.shader = NormalShader;
			sprite.color = Color.white;
		}
		else if (slotdef == null)
		{
			sprite.color = Color.white;
			GetComponent<MeshRenderer>().material.shader = GreyShader;
		}
		else
		{
			GetComponent<MeshRenderer>().material.shader = NormalShader;
			sprite.color = DisabledColor;
		}
	}

	/// <summary>
	/// Acts only when the requested state differs from the bar's current active-and-enabled state.
	/// It then hides the disabled overlay and resets progress to zero.
	/// </summary>
	private void ShowProgressBar(bool show)
	{
		if (show != progressBar.isActiveAndEnabled)
		{
			Debug.LogFormat("Setting Progress bar active to {0}", show);

			disabledSprite.SetActive(false);
			progressBar.gameObject.SetActive(show);
			Progress = 0.0f;
		}

	}

	public float Progress
	{
		get
		{
			return _progress;
		}
		private set
		{
			_progress = value;
			// The value becomes the horizontal clip, so 0.5 leaves the left half of the bar
			// visible.
			progressBar.clipTopRight = new Vector2(_progress, 1);
		}
	}

	override protected void Start()
	{
		mRenderer = GetComponent<MeshRenderer>();

		// With no shader assigned, the material's current shader is captured so UpdateColor can
		// restore it later.
		if (NormalShader == null)
		{
			NormalShader = mRenderer.material.shader;
		}

		base.Start();
		sprite = GetComponent<tk2dSprite>();

		if (slotdef == null)
		{
			Cached = true;
			Locked = false;
			ComingSoonOverlay.SetActive(true);
			return;
		}

		unlockLevel = LevelRewardManager.GetUnlockLevelForGame(slotdef.name, variant);
		// Locked while the unlock level is above the player's level; for example, unlock level 10
		// against player level 9 stays locked.
		Locked = (unlockLevel > ExpManager.Level);

		Cached = slotdef.AllBundlesCached;
	}
	
	void Update()
	{
		if (slotdef == null)
		{
			return;
		}
		if (Locked)
		{
			// Only a locked tile is re-checked, so it unlocks as soon as the player's level
			// catches up.
			Locked = (unlockLevel > ExpManager.Level);
		}
		if (slotdef.downloading) {
			Progress = slotdef.GetProgress ();
		} else {
			Cached = slotdef.AllBundlesCached;
			if (Cached)
			{
				ShowProgressBar(false);
				minMaxBet.gameObject.SetActive(false);
			}
			else
			{
				minMaxBet.gameObject.SetActive(true);
			}
		}
	}
	
	protected  override bool OnUp() 
	{
		if( !base.OnUp() )
			return false;
		if (Locked)
		{
			Debug.Log ("LOCKED");
			return true;
		}
		if (slotdef == null) {
			return true;
		}
		
		// The analytics event is named after the action the tap starts: download or play.
		if(!slotdef.AllBundlesCached) {
			Dictionary<string, string> param = new Dictionary<string,string>();
			param.Add("slotName", slotdef == null ? "NA" : slotdef.displayName);
			AnalyticsHelper.LobbyButtonClicked("LoadSlotButton", param);
			
			ShowProgressBar(true);
			
			slotdef.CacheSlot();
		} 
		else 
		{
			Dictionary<string, string> param = new Dictionary<string,string>();
			param.Add("slotName", slotdef == null ? "NA" : slotdef.displayName);
			AnalyticsHelper.LobbyButtonClicked("PlaySlotButton", param);
			PersistentObjects.Instance.SetCurrentVariant(variant);
			slotdef.LoadScene();
		}
			
		return true;
	}
}
