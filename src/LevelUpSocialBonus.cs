/*
 * Level-up dialog for the friend bonus. When it is given a FriendBonusChanged message, it writes
 * the new per-friend chip amount into its text. Each time it is enabled, it copies friends'
 * profile pictures into its preset sprite slots. Every picture becomes a new sprite collection,
 * which the dialog keeps until it is destroyed.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LevelUpSocialBonus : AnimateOutLevelUpDialog
{
	[SerializeField]
	private TextMeshPro textField;
	[SerializeField]
	private List<tk2dSprite> FriendImages;
	/// <summary>
	/// Collections made from friend pictures. Slot sprites still point at them after the temporary
	/// GameObject is gone, so they are destroyed only in OnDestroy.
	/// </summary>
	private List<tk2dSpriteCollectionData> m_collectionData;
	private string TextFieldFormat = "You now earn {0:D} chips per friend\nduring your daily spin!";

	private List<tk2dSpriteCollectionData> CollectionData
	{
		get
		{
			if (m_collectionData == null)
			{
				m_collectionData = new List<tk2dSpriteCollectionData>();
			}
			return m_collectionData;
		}
	}

	public override void AddMessage(MessageSystem.BaseMessage msg)
	{
		base.AddMessage(msg);
		// The base.AddMessage call comes first, because the cast reads the inherited message
		// field. For example, a bonus of 250 with the D format gives "You now earn 250 chips per
		// friend".
		MessageSystem.FriendBonusChanged friendBonusChanged = message as MessageSystem.FriendBonusChanged;
		if (friendBonusChanged != null && textField != null)
		{
			textField.SetText(string.Format(TextFieldFormat, friendBonusChanged.NewFriendBonus));
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();
		List<FacebookFriend> friends = FacebookManager.Friends;
		// Fills the smaller of the two counts. For example, 3 friends and 5 image slots fill the
		// first 3 slots.
		for (int i = 0; i < friends.Count && i < FriendImages.Count; i++)
		{
			AddFriendImage(FriendImages[i], friends[i]);
		}
	}

	/// <summary>
	/// Builds a temporary sprite that covers the whole picture texture, anchored at its centre. It
	/// points ProfileImage at that sprite's definition and scales it by the ratio of the slot's
	/// bounds to the new sprite's bounds. For example, a slot 100 units wide and a picture sprite
	/// 50 wide give an x scale of 2.
	/// </summary>
	private void AddFriendImage(tk2dSprite ProfileImage, FacebookFriend FriendData)
	{
		Rect regionRect = default(Rect);
		regionRect.x = 0f;
		regionRect.y = 0f;
		regionRect.width = FriendData.Picture.width;
		regionRect.height = FriendData.Picture.height;
		GameObject gameObject = tk2dSprite.CreateFromTexture(FriendData.Picture, tk2dSpriteCollectionSize.ForTk2dCamera(), regionRect, new Vector2(FriendData.Picture.width / 2f, FriendData.Picture.height / 2f));
		tk2dSprite component = gameObject.GetComponent<tk2dSprite>();
		float x = ProfileImage.GetBounds().size.x / component.GetBounds().size.x;
		float y = ProfileImage.GetBounds().size.y / component.GetBounds().size.y;
		ProfileImage.SetSprite(component.Collection, component.CurrentSprite.name);
		ProfileImage.scale = new Vector3(x, y, 1f);
		gameObject.SetActive(false);
		CollectionData.Add(component.Collection);
		Object.Destroy(gameObject);
	}

	protected virtual void OnDestroy()
	{
		foreach (tk2dSpriteCollectionData item in CollectionData)
		{
			Object.Destroy(item);
		}
		CollectionData.Clear();
	}
}
