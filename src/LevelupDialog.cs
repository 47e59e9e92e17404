/*
 * Level-up dialog built from prefabs. On Start it disables every CanvasGroup in the scene,
 * remembering each one's state, and turns off autospin. It then adds one reward row for chips,
 * friend bonus, games and charms as each applies, and grants the chips and charms directly.
 * CloseLevelup restores the groups and autospin, then destroys the dialog. Banner ads are hidden
 * while the dialog is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using CallaZa;

public class LevelUpDialog : MonoBehaviour
{
	/// <summary>
	/// Pairs each CanvasGroup with its interactable value from before the dialog opened, so
	/// CloseLevelup can put back exactly that value.
	/// </summary>
	private struct CanvasGroupState
	{
		public bool WasInteractable;

		public CanvasGroup cGroup;
	}

	[SerializeField]
	private TextContainer LevelField;

	[SerializeField]
	private GameObject EntrySlots;

	[SerializeField]
	private GameObject EntryPrefab;

	[SerializeField]
	private GameObject Dialog;

	private const string desc_chipreward = "{0} bonus chips!";

	private const string desc_dailybonus = "Daily bonus increased to {0}";

	private const string desc_friendbonus = "Friend bonus increased to {0}";

	private const string desc_games = "New games unlocked";

	private const string desc_charms = "New charms unlocked";

	private const string img_chipreward = "store_chips_04";

	private const string img_dailybonus = "HUD_chip";

	private List<CanvasGroupState> canGroups;

	/// <summary>
	/// The initializer value is replaced in Start, which records the autospin state just before
	/// switching it off.
	/// </summary>
	private bool wasAutoSpinning = AutospinMenu.AutoSpinning;

	public int level { get; set; }

	private void Start()
	{
		CanvasGroup[] array = Object.FindObjectsOfType<CanvasGroup>();
		if (array != null)
		{
			canGroups = new List<CanvasGroupState>();
			CanvasGroup[] array2 = array;
			foreach (CanvasGroup canvasGroup in array2)
			{
				CanvasGroupState item = default(CanvasGroupState);
				item.cGroup = canvasGroup;
				item.WasInteractable = canvasGroup.interactable;
				canGroups.Add(item);
				canvasGroup.interactable = false;
			}
		}
		wasAutoSpinning = AutospinMenu.AutoSpinning;
		AutospinMenu.AutoSpinning = false;
		LevelField.SetText(string.Format("YOU'VE REACHED LEVEL {0}", level));
		LevelReward rewardsForLevel = LevelRewardManager.GetRewardsForLevel(level);
		if (rewardsForLevel.ChipReward > 0)
		{
			LevelUpSlot levelUpSlot = CreateRewardSlot();
			levelUpSlot.Description.SetText(string.Format("{0} bonus chips!", rewardsForLevel.ChipReward.ToString("N0")));
			levelUpSlot.itemImage.SetSprite("store_chips_04");
			levelUpSlot.itemImage.gameObject.SetActive(true);
			SlotCredits.depositCredits(rewardsForLevel.ChipReward);
		}
		if (rewardsForLevel.FriendBonus > 0)
		{
			LevelUpSlot levelUpSlot2 = CreateRewardSlot();
			levelUpSlot2.Description.SetText(string.Format("Friend bonus increased to {0}", rewardsForLevel.FriendBonus.ToString("N0")));
			levelUpSlot2.friendBonusObj.SetActive(true);
		}
		// Games get a single row with a fixed thumbnail, no matter how many games unlock.
		if (rewardsForLevel.Games.Length > 0)
		{
			LevelUpSlot levelUpSlot3 = CreateRewardSlot();
			levelUpSlot3.Description.SetText("New games unlocked");
			levelUpSlot3.gameImage.SetSprite("thumb_slots");
			levelUpSlot3.gameImage.gameObject.SetActive(true);
		}
		// The early return ends Start when there are no charms. Otherwise the row shows only the
		// first charm's image, while every charm is added to the inventory.
		if (rewardsForLevel.Charms.Length <= 0)
		{
			return;
		}
		LevelUpSlot levelUpSlot4 = CreateRewardSlot();
		levelUpSlot4.Description.SetText("New charms unlocked");
		levelUpSlot4.charmImage.SetSprite(CharmManager.GetCharm(rewardsForLevel.Charms[0]).Image);
		levelUpSlot4.charmImage.gameObject.SetActive(true);
		string[] charms = rewardsForLevel.Charms;
		foreach (string charmName in charms)
		{
			CharmManager.AddCharmToInventory(charmName);
		}
	}

	private LevelUpSlot CreateRewardSlot()
	{
		GameObject gameObject = Object.Instantiate(EntryPrefab);
		// Passing false keeps the prefab's local position, rotation and scale relative to
		// EntrySlots.
		gameObject.transform.SetParent(EntrySlots.transform, false);
		return gameObject.GetComponent<LevelUpSlot>();
	}

	/// <summary>
	/// Setting canGroups to null makes a second call skip the restore. The Dialog object is
	/// destroyed one second after the Close trigger is set, and autospin goes back to its recorded
	/// state.
	/// </summary>
	private void CloseLevelup()
	{
		if (canGroups != null)
		{
			foreach (CanvasGroupState canGroup in canGroups)
			{
				canGroup.cGroup.interactable = canGroup.WasInteractable;
			}
			canGroups.Clear();
			canGroups = null;
		}
		Animator component = GetComponent<Animator>();
		component.SetTrigger("Close");
		Object.Destroy(Dialog, 1f);
		AutospinMenu.AutoSpinning = wasAutoSpinning;
	}

	private void Update()
	{
	}

	private void OnEnable()
	{
		AdManager.Instance.HideBannerAds();
	}

	private void OnDisable()
	{
		AdManager.Instance.ShowBannerAds();
	}
}
