// Stand-in for the Unity engine (UnityEngine.Object); not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		private string _name = "";
		internal bool _dead;

		private static readonly List<KeyValuePair<Object, double>> PendingDestroys = new List<KeyValuePair<Object, double>>();

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public override string ToString()
		{
			return string.Format("{0} ({1})", name, GetType().FullName);
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && (object)o == null)
				return false;
			return Compare(this, o);
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		private static bool Compare(Object a, Object b)
		{
			bool aNull = (object)a == null || a._dead;
			bool bNull = (object)b == null || b._dead;
			if ((object)a != null && (object)b != null)
				return ReferenceEquals(a, b);
			return aNull && bNull;
		}

		public static bool operator ==(Object a, Object b)
		{
			return Compare(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !Compare(a, b);
		}

		public static implicit operator bool(Object o)
		{
			return !Compare(o, null);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		/// <summary>Destroys at the end of the frame, or after t seconds of game time.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (obj == null)
				return;
			PendingDestroys.Add(new KeyValuePair<Object, double>(obj, t > 0f ? Time._time + t : double.MinValue));
		}

		internal virtual void DestroyNow()
		{
			_dead = true;
		}

		/// <summary>Runs the destroys that are due (end of frame).</summary>
		internal static void RunPendingDestroys()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				List<Object> due = new List<Object>();
				for (int i = 0; i < PendingDestroys.Count; i++)
				{
					if (PendingDestroys[i].Value <= Time._time + 1e-5)
					{
						due.Add(PendingDestroys[i].Key);
						PendingDestroys.RemoveAt(i--);
					}
				}
				if (due.Count == 0)
					return;
				foreach (Object o in due)
					o.DestroyNow();
			}
		}

		internal static void ClearPendingDestroys()
		{
			PendingDestroys.Clear();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (c != null)
				go = c.gameObject;
			if (go != null)
				go.transform.root.gameObject._dontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>Live objects of the scene that are active in hierarchy (the array has the element type asked for).</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			// Only components are gathered, so asking for GameObject gives an empty array in this
			// stub, unlike Unity, which returns the active GameObjects.
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.All.ToArray())
			{
				if (!go.IsInScene || !go.activeInHierarchy)
					continue;
				foreach (Component c in go._components)
				{
					if (!c._dead && type.IsInstanceOfType(c))
						found.Add(c);
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		private static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Component comp = original as Component;
			// Only a Component or a GameObject can be cloned here: any other Object, such as a
			// Material, fails this cast, unlike Unity, which can instantiate any Object.
			GameObject source = comp != null ? comp.gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			GameObject root = CloneObjects(source, null, map, sources);
			root.name = source.name + "(Clone)";
			foreach (Component c in sources)
			{
				Component copy = (Component)map[c];
				Behaviour b = c as Behaviour;
				if (b != null)
					((Behaviour)copy)._enabled = b._enabled;
				CopyFields(c, copy, map);
			}
			foreach (Component c in sources)
				((Component)map[c]).OnCloned(c);
			if (placed)
			{
				root.transform.localPosition = position;
				root.transform.localRotation = rotation;
			}
			root._building = false;
			root.Activate();
			return map[original];
		}

		private static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go._activeSelf = source._activeSelf;
			map[source] = go;
			Transform t = go.transform;
			if (parent == null)
				go._building = true;
			else
				t.SetParentInternal(parent);
			foreach (Component c in source._components)
			{
				Transform st = c as Transform;
				if (st != null)
				{
					t.localPosition = st.localPosition;
					t.localRotation = st.localRotation;
					t.localScale = st.localScale;
					map[c] = t;
					continue;
				}
				if (c._dead)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform child in source.transform._children.ToArray())
				CloneObjects(child.gameObject, t, map, sources);
			return go;
		}

		/// <summary>Copies the fields Unity would serialize (plain values, object references remapped into the clone, arrays and lists).</summary>
		private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields are copied here unless they are marked NonSerialized, unlike
					// Unity, which copies only public fields and fields marked SerializeField.
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !IsCopied(f.FieldType))
						continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		private static bool IsCopied(Type t)
		{
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
				|| (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || IsGameSerializable(t);
		}

		private static bool IsGameSerializable(Type t)
		{
			return t.IsClass && t.Assembly == typeof(Object).Assembly && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
				return null;
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsArray)
			{
				Array a = (Array)value;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)value)
					n.Add(CopyValue(e, map));
				return n;
			}
			if (IsGameSerializable(t))
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				{
					foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, IsCopied(f.FieldType) ? CopyValue(f.GetValue(value), map) : f.GetValue(value));
				}
				return n;
			}
			return value;
		}
	}
}
