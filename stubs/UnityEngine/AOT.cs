// Stand-in for the Unity engine's AOT namespace (AOT.MonoPInvokeCallbackAttribute); not the real engine.
using System;

namespace AOT
{
	/// <summary>
	/// Marks a static method that native code calls back; it has no effect here.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}
}
