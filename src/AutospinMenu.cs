using UnityEngine;

/// <summary>
/// The slot's autospin menu; AutoSpinning says whether spins repeat by themselves.
/// </summary>
public class AutospinMenu : MonoBehaviour
{
	public static bool AutoSpinning { get; set; }
}
