// Stand-in for the Unity engine's AOT namespace (AOT.MonoPInvokeCallbackAttribute); not the real engine.
using System;

namespace AOT
{
	/// <summary>
	/// Nothing applies it here: src only names its namespace (using AOT;).
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
	}
}
