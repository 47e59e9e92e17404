/*
 * Declares a component with no fields or methods of its own.
 */
using UnityEngine;

namespace CallaZa
{
    public class LightAnchor : MonoBehaviour
    {
    }
}
