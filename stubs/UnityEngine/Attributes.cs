// Stand-in for the Unity engine (UnityEngine attributes: AddComponentMenu, HideInInspector, RequireComponent); not the real engine.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>GameObject.AddComponent adds the required component first when the object lacks one.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type Type;

		public RequireComponent(Type requiredComponent)
		{
			Type = requiredComponent;
		}
	}
}
