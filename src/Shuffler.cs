/*
 * Produces a shuffled copy of a list by repeatedly moving a random remaining element into a new
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Shuffler {
    public static List<T> ShuffleList<T>(List<T> list)
    {
        List<T> tempList = new List<T>(list);
        List<T> newList = new List<T>();
        
        while (tempList.Count > 0)
        {
            // Random.Range with int arguments excludes the maximum, so ran is always a valid index
            // into tempList.
            int ran = Random.Range(0, tempList.Count);
            T letter = tempList[ran];

            newList.Add(letter);
            tempList.RemoveAt(ran);
        }

        return newList;
    }

}
