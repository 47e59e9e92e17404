/*
 * Returns a shuffled copy of a list by drawing random elements from a working copy until it is
 * empty; the input list is left untouched, and an empty list yields an empty result.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Casino_BlackJack
{
  public static class Shuffler
  {
    public static List<T> ShuffleList<T>(List<T> list)
    {
      List<T> myList = new List<T>(list);

      List<T> toReturn = new List<T>();
      while (myList.Count > 0)
      {
        // Integer Random.Range excludes the upper bound, so the index always falls within the
        // remaining items.
        int randomIndex = Random.Range(0, myList.Count);
        T itemRandom = myList[randomIndex];

        toReturn.Add(itemRandom);
        myList.RemoveAt(randomIndex);
      }

      return toReturn;
    }
  }
}
