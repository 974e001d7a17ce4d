// Stand-in for the Unity engine (UnityEngine.Physics, RaycastHit, LayerMask, ForceMode); not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Impulse = 1
	}

	public struct RaycastHit
	{
		private Collider _collider;
		private Vector3 _point;
		private float _distance;

		internal RaycastHit(Collider collider, Vector3 point, float distance)
		{
			_collider = collider;
			_point = point;
			_distance = distance;
		}

		public Collider collider { get { return _collider; } }
		public Vector3 point { get { return _point; } }
		public float distance { get { return _distance; } }
		public Transform transform { get { return _collider != null ? _collider.transform : null; } }
	}

	/// <summary>
	/// A set of layers as bits. The layer names are fixed here (the project's tag and layer settings).
	/// </summary>
	public struct LayerMask
	{
		private static readonly string[] Names =
		{
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			"Solid", "EnemyTarget", "PlayerMob", "Pickups", "DaylightDecor", "CavelightDecor", "DynamicLight"
		};

		private int _mask;

		public static implicit operator int(LayerMask mask)
		{
			return mask._mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask._mask = intVal;
			return mask;
		}

		/// <summary>
		/// The layer's index, -1 for an unknown name.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(Names, layerName);
		}
	}

	/// <summary>
	/// Plain physics over collider bounds: ray and sphere queries, and trigger enter/exit messages. No simulation.
	/// </summary>
	public class Physics
	{
		private static Dictionary<long, Collider[]> _touching = new Dictionary<long, Collider[]>();

		private static List<Collider> LiveColliders(int layerMask)
		{
			var list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				var c = (Collider)o;
				if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.IsInScene && (layerMask & (1 << c.gameObject.layer)) != 0)
					list.Add(c);
			}
			return list;
		}

		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (RaycastHit hit in RaycastAll(ray, distance, layerMask))
			{
				if (!found || hit.distance < hitInfo.distance)
					hitInfo = hit;
				found = true;
			}
			return found;
		}

		/// <summary>
		/// Every collider the ray meets within distance (triggers too; not those it starts inside), in no particular order.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in LiveColliders(layerMask))
			{
				float d;
				if (c.bounds.IntersectRay(ray, out d) && d > 0 && d <= distance)
					hits.Add(new RaycastHit(c, ray.GetPoint(d), d));
			}
			return hits.ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			var found = new List<Collider>();
			foreach (Collider c in LiveColliders(layerMask))
			{
				if (c.bounds.SqrDistance(position) <= radius * radius)
					found.Add(c);
			}
			return found.ToArray();
		}

		/// <summary>
		/// Called once a frame by the engine: sends OnTriggerEnter/OnTriggerExit to both colliders' objects (and
		/// their rigidbodies' objects) when a trigger's bounds start or stop overlapping another collider's.
		/// Pairs whose collider died, was disabled or deactivated are dropped without a message. Colliders on one
		/// object, or under one rigidbody, do not meet (as in Unity); unlike Unity, no rigidbody is needed.
		/// </summary>
		internal static void UpdateTriggers()
		{
			List<Collider> live = LiveColliders(-1);
			var boxes = new Bounds[live.Count];
			var bodies = new object[live.Count];
			for (int i = 0; i < live.Count; i++)
			{
				boxes[i] = live[i].bounds;
				Rigidbody body = live[i].attachedRigidbody;
				bodies[i] = body != null ? (object)body : live[i].gameObject;
			}
			var now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					if ((live[i].isTrigger || live[j].isTrigger) && !ReferenceEquals(bodies[i], bodies[j]) && Overlap(boxes[i], boxes[j]))
						now[Key(live[i], live[j])] = new[] { live[i], live[j] };
				}
			}
			var liveSet = new HashSet<Collider>(live, ReferenceEqualityComparer.Instance);
			Dictionary<long, Collider[]> before = _touching;
			_touching = now;
			foreach (var pair in before)
			{
				if (!now.ContainsKey(pair.Key) && liveSet.Contains(pair.Value[0]) && liveSet.Contains(pair.Value[1]))
					Send("OnTriggerExit", pair.Value[0], pair.Value[1]);
			}
			foreach (var pair in now)
			{
				if (!before.ContainsKey(pair.Key))
					Send("OnTriggerEnter", pair.Value[0], pair.Value[1]);
			}
		}

		private static long Key(Collider a, Collider b)
		{
			long x = Math.Min(a.Id, b.Id), y = Math.Max(a.Id, b.Id);
			return (x << 32) | y;
		}

		private static bool Live(Collider collider)
		{
			return collider.enabled && collider.gameObject.activeInHierarchy;
		}

		private static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 alo = a.min, ahi = a.max, blo = b.min, bhi = b.max;
			return alo.x < bhi.x && ahi.x > blo.x && alo.y < bhi.y && ahi.y > blo.y && alo.z < bhi.z && ahi.z > blo.z;
		}

		private static void Send(string message, Collider a, Collider b)
		{
			SendTo(message, a, b);
			SendTo(message, b, a);
		}

		private static void SendTo(string message, Collider receiver, Collider other)
		{
			// An earlier handler of the same pass may have deactivated or destroyed either of them.
			if (receiver == null || other == null || !Live(receiver) || !Live(other))
				return;
			GameObject target = receiver.gameObject;
			Rigidbody body = receiver.attachedRigidbody;
			target.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			if (body != null && body.gameObject != target && receiver != null && other != null && Live(other))
				body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
