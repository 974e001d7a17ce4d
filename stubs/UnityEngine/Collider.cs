// Stand-in for the Unity engine (UnityEngine.Collider, BoxCollider, CapsuleCollider); not the real engine.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A collider's shape is an axis-aligned box in world space (see bounds); a bare Collider is a point.
	/// </summary>
	public class Collider : Component
	{
		private static int _count;

		[NonSerialized]
		internal readonly int Id = ++_count;

		private bool _enabled = true;
		private bool _isTrigger;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool isTrigger { get { return _isTrigger; } set { _isTrigger = value; } }

		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalExtents { get { return Vector3.zero; } }

		/// <summary>
		/// World box around the local box (centre, extents) as the transform places, turns and scales it.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 c = LocalCenter, e = LocalExtents;
				Vector3 wc = t.TransformPoint(c);
				Vector3 ax = t.TransformPoint(c + new Vector3(e.x, 0, 0)) - wc;
				Vector3 ay = t.TransformPoint(c + new Vector3(0, e.y, 0)) - wc;
				Vector3 az = t.TransformPoint(c + new Vector3(0, 0, e.z)) - wc;
				Vector3 we = new Vector3(
					Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
					Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
					Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				return new Bounds(wc, we * 2);
			}
		}
	}

	public class BoxCollider : Collider
	{
		private Vector3 _center = Vector3.zero;
		private Vector3 _size = Vector3.one;

		public Vector3 center { get { return _center; } set { _center = value; } }
		public Vector3 size { get { return _size; } set { _size = value; } }

		internal override Vector3 LocalCenter { get { return _center; } }
		internal override Vector3 LocalExtents { get { return _size * 0.5f; } }
	}

	public class CapsuleCollider : Collider
	{
		private Vector3 _center = Vector3.zero;
		private float _radius = 0.5f;
		private float _height = 2;
		private int _direction = 1;

		public Vector3 center { get { return _center; } set { _center = value; } }

		/// <summary>
		/// The axis of the capsule's length: 0 x, 1 y, 2 z.
		/// </summary>
		public int direction { get { return _direction; } set { _direction = value; } }

		internal override Vector3 LocalCenter { get { return _center; } }

		internal override Vector3 LocalExtents
		{
			get
			{
				float half = Math.Max(_height * 0.5f, _radius);
				return new Vector3(_direction == 0 ? half : _radius, _direction == 1 ? half : _radius, _direction == 2 ? half : _radius);
			}
		}
	}
}
