// Stand-in for the Unity engine (UnityEngine.Gizmos); not the real engine.
namespace UnityEngine
{
	/// <summary>
	/// Editor drawing: there is no editor here, so nothing is drawn.
	/// </summary>
	public sealed class Gizmos
	{
		private static Color _color = Color.white;

		public static Color color { get { return _color; } set { _color = value; } }

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
