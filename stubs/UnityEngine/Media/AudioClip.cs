// Stand-in for UnityEngine.AudioClip: a named sound with its length in seconds; nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds; the host sets it where a clip's length matters.</summary>
		public float length { get; set; }
	}
}
