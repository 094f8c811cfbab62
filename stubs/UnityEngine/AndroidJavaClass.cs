// Stand-in for the Unity engine (UnityEngine.AndroidJavaClass): static Java calls go by class name to the device stand-in (stubs/Android/); not Unity's code.
using System;

namespace UnityEngine
{
	public class AndroidJavaClass
	{
		readonly string className;

		public AndroidJavaClass(string className)
		{
			this.className = className;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			AndroidDevice.Call(className, methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			object result = AndroidDevice.Call(className, methodName, args);
			return result is T value ? value : (T)Convert.ChangeType(result, typeof(T));
		}
	}
}
