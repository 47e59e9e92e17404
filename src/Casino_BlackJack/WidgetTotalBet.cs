/*
 * Keeps the running total bet and mirrors it into a child ScalableLabel after every change. Awake
 * must find that label before ResetBet or IncreaseBet is called.
 */
using UnityEngine;

namespace Casino_BlackJack
{
  public class WidgetTotalBet : MonoBehaviour 
  {
    Transform myTransform;

    public int TotalBet { get; protected set; }

    ScalableLabel totalBetText;

    void Awake () 
    {
      myTransform = transform;

      totalBetText = myTransform.GetComponentInChildren<ScalableLabel>();
    }

    public void ResetBet(int optionalValue = -1)
    {
      // -1 serves as the "no value" default, so passing -1 explicitly also resets the total to 0.
      TotalBet = optionalValue == -1? 0 : optionalValue;
      SetBetDisplay();
    }

    public void IncreaseBet(int amt)
    {
      TotalBet += amt;
      SetBetDisplay();
    }

    void SetBetDisplay()
    {
      // The total is shown with group separators, for example 1234567 becomes 1,234,567 under
      // comma-grouping cultures.
      totalBetText.Text = TotalBet.ToString("#,##0");
    }
  }//cls
}
