// Stand-in for 2D Toolkit's older tk2dButton: src only turns it on and off.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
}
