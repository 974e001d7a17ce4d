// Stand-in for the Unity engine (UnityEngine.UnassignedReferenceException); not the real engine.
using System;

namespace UnityEngine
{
	public class UnassignedReferenceException : Exception
	{
		public UnassignedReferenceException(string message) : base(message)
		{
		}
	}
}
