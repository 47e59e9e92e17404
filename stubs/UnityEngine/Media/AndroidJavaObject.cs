// Stand-in for UnityEngine.AndroidJavaObject: there is no Android device here, so calls do nothing.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}
	}
}
