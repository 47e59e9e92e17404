using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One card of the hand on screen: its face, the HELD mark, the 3x gold bonus mark, the
/// higher/lower buttons of the hi-lo game and the win label above it.
/// </summary>
public class CardView : MonoBehaviour
{
	[SerializeField] protected Image cardImage;
	[SerializeField] protected GameObject heldMark;
	[SerializeField] protected GameObject tripleBonusMark;
	[SerializeField] protected TextMeshProUGUI winAmountText;

	/// <summary>
	/// The "lower" [0] and "higher" [1] choices of the hi-lo game; each carries a Button.
	/// </summary>
	public TextMeshProUGUI[] _highLowText;

	public int PlacementIndex;

	protected Sprite backSprite;

	public virtual void SetSprite(Sprite sprite, Sprite back)
	{
		backSprite = back;
		cardImage.sprite = sprite;
		SetAlpha(1f);
	}

	public void ShowCardAlpha(Sprite sprite, float alpha)
	{
		cardImage.sprite = sprite;
		SetAlpha(alpha);
	}

	public void HideCard()
	{
		cardImage.sprite = backSprite;
		SetAlpha(1f);
	}

	public void SetHeld(bool held)
	{
		heldMark.SetActive(held);
	}

	public void SetThripleComboBonus(bool show)
	{
		tripleBonusMark.SetActive(show);
	}

	public void ShowHighLow(bool show)
	{
		for (int i = 0; i < _highLowText.Length; i++)
		{
			_highLowText[i].gameObject.SetActive(show);
		}
	}

	/// <summary>
	/// An amount of -1 shows the text as given; any other amount is shown as a number.
	/// </summary>
	public void ShowWinAmount(int amount, string text)
	{
		winAmountText.gameObject.SetActive(true);
		winAmountText.text = amount == -1 ? text : LabelComboView.processNumber(amount);
	}

	public void HideWinAmount()
	{
		winAmountText.gameObject.SetActive(false);
	}

	protected void SetAlpha(float alpha)
	{
		Color c = cardImage.color;
		c.a = alpha;
		cardImage.color = c;
	}
}
