/*
 * Lobby tile that loads a scene by name, with the same lock badge, featured banner and new markers
 * as the slot tiles. Start computes the unlock level, and Update re-checks it while the tile is
 * locked. OnUp sends analytics by game kind and ignores locked taps. For a valid scene it runs
 * LoadLevel, which holds AssetBundleManager.ShouldCancel for one frame before setting the variant
 * and loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(tk2dSprite))]
public class SceneLobbyButton : LobbyGridButton {
	
	public string sceneName { get; set; }
	public string url { get; set; }

	public int variant { get; set; }

	[SerializeField]
	Color DisabledColor = Color.gray;

	[SerializeField]
	GameObject FeaturedBanner;

	[SerializeField]
	GameObject LockedSprite;

	[SerializeField]
	TextContainer LockedLevel;

	[SerializeField]
	GameObject goLeftNew;
	
	[SerializeField]
	GameObject goRightNew;

	private tk2dSprite sprite;

	private bool _featured = false;
	private bool _leftNew = false;
	private bool _rightNew = false;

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
	
	private int unlockLevel = 0;
	private bool _locked = false;

	private bool Locked
	{
		get
		{
			return _locked;
		}
		set
		{
			// Acts only on a change, so the per-frame re-check in Update does not rewrite the
			// badge. Because the field starts false, setting it to false in Start leaves
			// LockedSprite alone.
			if (_locked != value)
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
	}

	private void UpdateColor()
	{
		if (!_locked)
		{
			sprite.color = Color.white;
		}
		else
		{
			sprite.color = DisabledColor;
		}
	}

	override protected void Start () {
		base.Start();
		sprite = GetComponent<tk2dSprite>();

		unlockLevel = LevelRewardManager.GetUnlockLevelForGame(sceneName, variant);
		Locked = (unlockLevel > ExpManager.Level);
	}

	void Update()
	{
		if (Locked)
		{
			Locked = (unlockLevel > ExpManager.Level);
		}
	}

	protected  override bool OnUp() 
	{
		if( !base.OnUp() )
			return false;
		
		// Analytics are sent only for this exact type once game data is loaded; a scene that is
		// neither a slot nor a table game sends nothing.
		if (GetType() == typeof(SceneLobbyButton) && GameData.GameDataLoaded()) {
			Dictionary<string, string> param = new Dictionary<string, string>();
			if(GameData.IsSlotGameScene(sceneName)) {
				param.Add("slotName", sceneName);
				AnalyticsHelper.LobbyButtonClicked("PlaySlotButton", param);
			}
			else if(GameData.IsTableGameScene(sceneName)) {
				param.Add("gameName", sceneName);
				param.Add("variant", variant.ToString());
				AnalyticsHelper.LobbyButtonClicked("PlayTableGameButton", param);
			}
		}

		if (Locked)
		{
			Debug.Log ("LOCKED");
			return true;
		}

		if (SceneList.IsSceneValid(sceneName)) {
			StartCoroutine (LoadLevel());
		} else {
			Debug.LogErrorFormat("SceneButton: Invalid scene: {0}", sceneName);
		}
		return true;
	}

	/// <summary>
	/// The cancel flag stays set across one yielded frame and is cleared before the variant is set
	/// and the level load begins.
	/// </summary>
	IEnumerator LoadLevel()
	{
		Debug.Log ("start loading level");
		if (!AssetBundleManager.ShouldCancel) {
			Debug.Log ("sending cancel");
			AssetBundleManager.ShouldCancel = true;
		}
		yield return null;
		AssetBundleManager.ShouldCancel = false;

		PersistentObjects.Instance.SetCurrentVariant (variant);
		PersistentObjects.LoadLevel(sceneName, true);
	}
}
