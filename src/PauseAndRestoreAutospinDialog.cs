/// <summary>
/// Dialog that pauses autospin while shown and, on hiding, restores the autospin state that Show
/// found.
/// </summary>
public class PauseAndRestoreAutospinDialog : DialogInterface
{
	bool wasAutoSpinning = AutospinMenu.AutoSpinning;

	public override void Hide()
	{
		base.Hide();
		AutospinMenu.AutoSpinning = wasAutoSpinning;
	}

	public override void Show()
	{
		wasAutoSpinning = AutospinMenu.AutoSpinning;
		AutospinMenu.AutoSpinning = false;
		base.Show();
	}
}
