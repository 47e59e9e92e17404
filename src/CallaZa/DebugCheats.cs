using UnityEngine;

namespace CallaZa
{
    /// <summary>
    /// Holds no cheats: TorvoNo.TriggerDebugSpinButton only keeps a reference to it.
    /// </summary>
    public class DebugCheats : MonoBehaviour
    {
    }
}
