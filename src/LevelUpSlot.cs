/*
 * Holds the sprites, friend-bonus object and description text that LevelUpDialog fills in for one
 * reward row.
 */
using UnityEngine;

public class LevelUpSlot : MonoBehaviour
{
	public tk2dSprite itemImage;

	public tk2dSprite charmImage;

	public tk2dSprite gameImage;

	public GameObject friendBonusObj;

	public TextContainer Description;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
