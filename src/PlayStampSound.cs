using UnityEngine;

/// <summary>
/// Plays the stamp sound effects for the current and previous days.
/// </summary>
public class PlayStampSound : MonoBehaviour 
{
  [SerializeField]
  private AudioClip StampSound;

  [SerializeField]
  private AudioClip PreviousDayStampSound;
  
  /// <summary>
  /// Missing clips are skipped quietly, so either sound can be left unassigned.
  /// </summary>
  public void PlayCurrentDayStampSound()
  {
    if (StampSound != null)
    {
      SFXPlayer.Instance.PlayClip(StampSound);
    }
  }

  public void PlayPreviousDayStampSound()
  {
    if (PreviousDayStampSound != null)
    {
      SFXPlayer.Instance.PlayClip(PreviousDayStampSound);
    }
  }
}
