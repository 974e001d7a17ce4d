// Stand-in for the Unity engine (UnityEngine.GameObject); not the real engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		/// <summary>
		/// Unity's enum also has RequireReceiver, the default, with which a message that no method
		/// takes is reported as an error; this stub has only DontRequireReceiver and never reports
		/// a missing receiver.
		/// </summary>
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> All = new List<GameObject>();
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _prefab;
		internal bool _building;
		internal bool _dontDestroyOnLoad;
		private readonly Transform _transform;

		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			_transform = new Transform();
			Attach(_transform);
			All.Add(this);
		}

		/// <summary>
		/// Any string is kept as the tag here, unlike Unity, whose setter throws for a tag that is
		/// not defined in the project.
		/// </summary>
		public string tag { get; set; }

		/// <summary>
		/// Any int is kept as the layer here, unlike Unity, which takes only layers 0 to 31 and
		/// reports an error for others.
		/// </summary>
		public int layer { get; set; }

		public Transform transform
		{
			get { return _transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t._parent)
				{
					if (!t.gameObject._activeSelf)
						return false;
				}
				return true;
			}
		}

		/// <summary>Unity 3 name of activeInHierarchy / SetActive.</summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		/// <summary>False for destroyed objects and for prefabs (and their children) kept outside the scene.</summary>
		internal bool IsInScene
		{
			get
			{
				if (_dead)
					return false;
				GameObject root = _transform.root.gameObject;
				return !root._prefab && !root._building;
			}
		}

		/// <summary>Active in a scene: its behaviours get messages.</summary>
		internal bool IsLive
		{
			get { return activeInHierarchy && IsInScene; }
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
				return;
			bool wasLive = IsLive;
			_activeSelf = value;
			HierarchyChanged(wasLive);
		}

		public void SetActiveRecursively(bool state)
		{
			SetActive(state);
			foreach (Transform child in _transform._children.ToArray())
				child.gameObject.SetActiveRecursively(state);
		}

		internal void HierarchyChanged(bool wasLive)
		{
			bool live = IsLive;
			if (wasLive && !live)
				Deactivate();
			else if (!wasLive && live)
				Activate();
		}

		/// <summary>Awake / OnEnable for the behaviours of this live object and its active children.</summary>
		internal void Activate()
		{
			if (EngineHost._loading || !IsLive)
				return;
			foreach (Component c in _components.ToArray())
			{
				if (!IsLive)
					return;
				Behaviour b = c as Behaviour;
				if (b != null)
					b.Wake();
			}
			foreach (Transform child in _transform._children.ToArray())
			{
				if (child.gameObject._activeSelf)
					child.gameObject.Activate();
			}
		}

		/// <summary>OnDisable and stopped coroutines for this object and its children.</summary>
		internal void Deactivate()
		{
			foreach (Component c in _components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null)
					b.Sleep();
			}
			foreach (Transform child in _transform._children.ToArray())
				child.gameObject.Deactivate();
		}

		internal override void DestroyNow()
		{
			if (_dead)
				return;
			Deactivate();
			DestroyTree();
			if (_transform._parent != null)
				_transform._parent._children.Remove(_transform);
		}

		private void DestroyTree()
		{
			foreach (Component c in _components.ToArray())
				c.Finish();
			foreach (Transform child in _transform._children.ToArray())
				child.gameObject.DestroyTree();
			_dead = true;
			All.Remove(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds the component (and the ones its [RequireComponent] asks for); Awake / OnEnable at once if the object is live.</summary>
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(r.Type) == null)
					AddComponent(r.Type);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			Behaviour b = c as Behaviour;
			if (b != null)
				b.Wake();
			return c;
		}

		internal void Attach(Component c)
		{
			c._gameObject = this;
			_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
				MonoBehaviour.All.Add(mb);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
			{
				if (!c._dead && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<Component> found = new List<Component>();
			foreach (Component c in _components)
			{
				if (!c._dead && c is T)
					found.Add(c);
			}
			return ToArray<T>(found);
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			List<Component> found = new List<Component>();
			if (activeInHierarchy)
				Collect(typeof(T), false, found, true);
			return found.Count > 0 ? (T)found[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<Component> found = new List<Component>();
			if (includeInactive || activeInHierarchy)
				Collect(typeof(T), includeInactive, found, false);
			return ToArray<T>(found);
		}

		public T GetComponentInParent<T>() where T : Component
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				if (!t.gameObject.activeInHierarchy)
					continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return null;
		}

		private void Collect(Type type, bool includeInactive, List<Component> found, bool first)
		{
			foreach (Component c in _components)
			{
				if (!c._dead && type.IsInstanceOfType(c))
				{
					found.Add(c);
					if (first)
						return;
				}
			}
			foreach (Transform child in _transform._children)
			{
				if (includeInactive || child.gameObject._activeSelf)
				{
					child.gameObject.Collect(type, includeInactive, found, first);
					if (first && found.Count > 0)
						return;
				}
			}
		}

		private static T[] ToArray<T>(List<Component> found) where T : Component
		{
			T[] result = new T[found.Count];
			for (int i = 0; i < result.Length; i++)
				result[i] = (T)found[i];
			return result;
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		/// <summary>Calls the method of that name on every MonoBehaviour of this object (not on inactive objects).</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!IsLive)
				return;
			foreach (Component c in _components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb._dead)
					continue;
				MethodInfo m = Messages.Find(mb.GetType(), methodName, true, value == null ? null : value.GetType());
				if (m != null)
					Messages.Call(mb, m, value);
			}
		}
	}
}
