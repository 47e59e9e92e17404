using System;
using UnityEngine;

namespace CallaZa
{
    /// <summary>
    /// Sets the same text on several texts (a number shown with its shadow or glow copies).
    /// </summary>
    public class MultiTextMeshPro : MonoBehaviour
    {
        [SerializeField] private TMPro.TextMeshPro [] Texts;

        public void SetText (string text)
        {
            Array.ForEach (Texts, t => t.text = text);
        }
    }
}
