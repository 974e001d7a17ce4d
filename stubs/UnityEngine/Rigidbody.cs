// Stand-in for the Unity engine (UnityEngine.Rigidbody); not the real engine.
namespace UnityEngine
{
	/// <summary>
	/// No simulation: forces are taken and dropped, nothing moves the body.
	/// </summary>
	public class Rigidbody : Component
	{
		private bool _isKinematic;
		private bool _useGravity = true;

		public bool isKinematic { get { return _isKinematic; } set { _isKinematic = value; } }
		public bool useGravity { get { return _useGravity; } set { _useGravity = value; } }

		public void AddForce(float x, float y, float z, ForceMode mode)
		{
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
		}
	}
}
