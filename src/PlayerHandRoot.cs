/*
 * Holds two inspector-set positions for card movement; no logic here reads them.
 */
using UnityEngine;

public class PlayerHandRoot : MonoBehaviour 
{
  [Header("Defines position where cards go to player hands and to discard pile")]
  public Vector3 ToPlayerHandPosition;
  public Vector3 ToDealerDiscardPosition;
}
