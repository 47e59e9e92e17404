/*
 * Holds a static coroutine that ends at once without yielding anything.
 */
using System.Collections;
using UnityEngine;

namespace CallaZa
{
    public class Coroutines : MonoBehaviour
    {
        public static IEnumerator NoOp()
        {
            yield break;
        }
    }
}
