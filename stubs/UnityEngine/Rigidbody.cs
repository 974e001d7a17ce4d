// Stand-in for the Unity engine (UnityEngine.Rigidbody); not the real engine.
namespace UnityEngine
{
	/// <summary>
	/// Holds velocities; forces change them as one physics step would, nothing moves the body.
	/// </summary>
	public class Rigidbody : Component
	{
		private Vector3 _velocity;
		private Vector3 _angularVelocity;
		private float _mass = 1;
		private bool _isKinematic;
		private bool _useGravity = true;

		public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }
		public Vector3 angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; } }
		public float mass { get { return _mass; } set { _mass = value; } }
		public bool isKinematic { get { return _isKinematic; } set { _isKinematic = value; } }
		public bool useGravity { get { return _useGravity; } set { _useGravity = value; } }

		private Vector3 Change(Vector3 force, ForceMode mode)
		{
			if (_isKinematic)
				return Vector3.zero;
			switch (mode)
			{
				case ForceMode.Impulse:
					return force / _mass;
				case ForceMode.VelocityChange:
					return force;
				case ForceMode.Acceleration:
					return force * Time.fixedDeltaTime;
				default:
					return force * Time.fixedDeltaTime / _mass;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			_velocity += Change(force, mode);
		}

		public void AddForce(float x, float y, float z, ForceMode mode)
		{
			AddForce(new Vector3(x, y, z), mode);
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			_angularVelocity += Change(torque, mode);
		}

		/// <summary>
		/// A push away from the explosion (lowered by upwardsModifier), fading to nothing at explosionRadius.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 away = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
			float distance = Vector3.Distance(transform.position, explosionPosition);
			if (explosionRadius > 0 && distance > explosionRadius)
				return;
			float falloff = explosionRadius > 0 ? 1 - distance / explosionRadius : 1;
			AddForce(away.normalized * explosionForce * falloff, mode);
		}
	}
}
