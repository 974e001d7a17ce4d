using UnityEngine;

namespace UnityExtension
{
	public static class TransformExtensions
	{
		/// <summary>
		/// The first descendant with the tag, searched depth first; null when there is none.
		/// </summary>
		public static Transform FindChildTagRecursively(this Transform transform, string tag)
		{
			foreach (Transform child in transform)
			{
				if (child.CompareTag(tag))
					return child;

				var found = FindChildTagRecursively(child, tag);
				if (found != null)
					return found;
			}

			return null;
		}
	}
}
