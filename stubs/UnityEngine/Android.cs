// Stand-in for the Unity engine's Android Java bridge (UnityEngine.AndroidJavaObject and its kin); not the real engine.
using System;

namespace UnityEngine
{
	/// <summary>
	/// There is no Java VM here: calls do nothing and return their type's default (null for objects).
	/// </summary>
	public class AndroidJavaObject
	{
		public void Call(string methodName, params object[] args)
		{
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		public IntPtr GetRawClass()
		{
			return IntPtr.Zero;
		}

		public IntPtr GetRawObject()
		{
			return IntPtr.Zero;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}
	}

	/// <summary>
	/// A C# object that would implement a Java interface; no Java side ever calls it here.
	/// </summary>
	public class AndroidJavaProxy
	{
		public AndroidJavaProxy(string javaInterface)
		{
		}
	}

	public struct jvalue
	{
	}

	public sealed class AndroidJNI
	{
		public static IntPtr GetMethodID(IntPtr clazz, string name, string sig)
		{
			return IntPtr.Zero;
		}

		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			return IntPtr.Zero;
		}

		public static void DeleteLocalRef(IntPtr obj)
		{
		}
	}

	public sealed class AndroidJNIHelper
	{
		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			return new jvalue[args.Length];
		}

		public static void DeleteJNIArgArray(object[] args, jvalue[] jniArgs)
		{
		}
	}
}
