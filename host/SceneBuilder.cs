using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the scenes MainMenu, Level and TestLevel from their root behaviours, as Unity's loader
/// does from a scene file: each root's hierarchy is made inactive, every serialized field is
/// filled (the scene's roots and windows, else blank placeholders or prefabs kept outside the
/// scene), then the roots are activated in order, which wakes them.
/// </summary>
public class SceneBuilder
{
	/// <summary>
	/// The UI sits apart from the road, so their colliders never meet.
	/// </summary>
	private static readonly Vector3 UIPosition = new Vector3(0, 1000, 0);

	private readonly List<GameObject> _roots = new List<GameObject>();
	private readonly List<Component> _singles = new List<Component>();
	private readonly Queue<Component> _pending = new Queue<Component>();
	private readonly Dictionary<Type, Component> _shared = new Dictionary<Type, Component>();
	private readonly HashSet<GameObject> _prefabs = new HashSet<GameObject>();

	/// <summary>
	/// Makes Application.LoadLevel build its scenes here and loads a scene now, as LoadLevel does
	/// at a frame's end: its objects are awake, their Start comes with the next frame.
	/// </summary>
	public static void Load(string scene)
	{
		EngineHost.SceneLoader = Build;
		EngineHost.LoadLevel(scene);
	}

	/// <summary>
	/// Builds the named scene into the current (empty) scene.
	/// </summary>
	private static void Build(string scene)
	{
		var builder = new SceneBuilder();
		if (scene == "MainMenu")
		{
			builder.BuildMainMenu();
		}
		else if (scene == "Level" || scene == "TestLevel")
		{
			builder.BuildLevel();
		}
		else
		{
			throw new ArgumentException("No such scene: " + scene);
		}
		builder.Finish();
	}

	private void BuildMainMenu()
	{
		Root("AudioContainer", typeof(AudioContainer));
		Root("AppodealAd", typeof(AppodealAd));
		Root("MmediaAdListener", typeof(MmediaAdListener));
		var ui = Root("MainMenuUI", typeof(MainMenuUI));
		ui.transform.position = UIPosition;
		var camera = Child(ui, "Camera");
		Add(camera, typeof(Camera));
		Add(camera, typeof(UICamera));
		foreach (var window in new[] { typeof(MainMenu), typeof(StatsWindow), typeof(GameCenterMenuWindow), typeof(StoreWindow), typeof(InAppStoreWindow), typeof(OptionsMenu), typeof(MessageBox) })
		{
			Window(camera, window);
		}
	}

	private void BuildLevel()
	{
		Root("AudioContainer", typeof(AudioContainer));
		Root("AppodealAd", typeof(AppodealAd));
		Root("CommonResources", typeof(CommonResources));
		Root("ZonesResources", typeof(ZonesResources));
		var road = Root("RoadController", typeof(RoadController));
		foreach (var area in Placeholders.Areas)
		{
			Register(Add(Child(road, area.Key), area.Value));
		}
		Root("Player", typeof(Player), typeof(PlayerController));
		var main = Root("Main Camera", typeof(Camera), typeof(PlayerCameraTracker), typeof(MainCameraLOD));
		main.tag = "MainCamera";
		var ui = Root("GameUI", typeof(GameUI));
		ui.transform.position = UIPosition;
		var camera = Child(ui, "Camera");
		Add(camera, typeof(Camera));
		Add(camera, typeof(UICamera));
		var anchor = Child(camera, "Anchor");
		Add(anchor, typeof(UIAnchor));
		foreach (var window in new[] { typeof(HUD), typeof(StoreWindow), typeof(InAppStoreWindow), typeof(PauseDialog), typeof(EndGameDialog), typeof(CameraEffectsUI), typeof(DevOptionsWindow), typeof(OptionsMenu), typeof(MessageBox), typeof(WeaponInfoTable), typeof(SaveMeDialog) })
		{
			Window(anchor, window);
		}
		Root("Game", typeof(Game));
	}

	/// <summary>
	/// Fills the fields of everything built, then wakes the roots in their order.
	/// </summary>
	private void Finish()
	{
		while (_pending.Count > 0)
		{
			Fill(_pending.Dequeue());
		}
		Placeholders.Link(this);
		foreach (var root in _roots)
		{
			root.SetActive(true);
		}
	}

	#region Objects

	/// <summary>
	/// A root of the scene, inactive until the scene is finished; its components are the scene's
	/// own, which fields of their types point at.
	/// </summary>
	private GameObject Root(string name, params Type[] types)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		_roots.Add(go);
		foreach (var type in types)
		{
			Register(Add(go, type));
		}
		return go;
	}

	/// <summary>
	/// A window of the scene named after its class, under the given parent.
	/// </summary>
	private void Window(GameObject parent, Type type)
	{
		Register(Add(Child(parent, type.Name), type));
	}

	private void Register(Component component)
	{
		_singles.Add(component);
	}

	/// <summary>
	/// The scene's own components: its roots' and windows'.
	/// </summary>
	public IEnumerable<Component> Singles
	{
		get { return _singles; }
	}

	/// <summary>
	/// The scene's own component of exactly this type, if it has one.
	/// </summary>
	private Component Single(Type type)
	{
		return _singles.FirstOrDefault(c => c.GetType() == type);
	}

	/// <summary>
	/// The child of that name (a new one at the parent's origin if there is none; under a prefab
	/// it is part of the prefab), with the given components.
	/// </summary>
	public GameObject Child(GameObject parent, string name, params Type[] types)
	{
		var found = parent.transform.FindChild(name);
		GameObject go;
		if (found != null)
		{
			go = found.gameObject;
		}
		else
		{
			if (IsPrefab(parent))
			{
				go = EngineHost.CreatePrefab(name, parent.transform);
			}
			else
			{
				go = new GameObject(name);
				go.transform.parent = parent.transform;
			}
			go.layer = parent.layer;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
		}
		foreach (var type in types)
		{
			Add(go, type);
		}
		return go;
	}

	public GameObject Prefab(string name)
	{
		var go = EngineHost.CreatePrefab(name);
		_prefabs.Add(go);
		return go;
	}

	private bool IsPrefab(GameObject go)
	{
		return _prefabs.Contains(go.transform.root.gameObject);
	}

	/// <summary>
	/// The object's component of the type, added (and shaped by the table) if missing; its fields
	/// are filled with the rest of the scene.
	/// </summary>
	public Component Add(GameObject go, Type type)
	{
		var component = go.GetComponent(type);
		if (component != null && component.GetType() == type)
		{
			return component;
		}
		component = go.AddComponent(type);
		if (component is MonoBehaviour)
		{
			_pending.Enqueue(component);
		}
		Placeholders.Shape(this, component);
		return component;
	}

	public T Add<T>(GameObject go) where T : Component
	{
		return (T)Add(go, typeof(T));
	}

	#endregion

	#region Fields

	/// <summary>
	/// The fields Unity would serialize: public or [SerializeField], not static, readonly or
	/// [NonSerialized], declared below MonoBehaviour.
	/// </summary>
	private static IEnumerable<FieldInfo> SerializedFields(Type type)
	{
		for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
		{
			foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if ((field.IsPublic || field.GetCustomAttributes(false).Any(a => a.GetType().Name == "SerializeFieldAttribute")) && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false))
				{
					yield return field;
				}
			}
		}
	}

	private void Fill(Component component)
	{
		foreach (var field in SerializedFields(component.GetType()))
		{
			FillField(component, component, field);
		}
	}

	private void FillField(object target, Component owner, FieldInfo field)
	{
		var type = field.FieldType;
		var value = field.GetValue(target);
		if (Placeholders.Skip(owner, field.Name))
		{
			return;
		}
		if (typeof(Object).IsAssignableFrom(type))
		{
			if ((Object)value == null)
			{
				field.SetValue(target, Make(owner, field.Name, type, false));
			}
		}
		else if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
		{
			var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
			var items = MakeMany(owner, field.Name, element);
			if (type.IsArray)
			{
				var array = Array.CreateInstance(element, items.Count);
				for (var i = 0; i < items.Count; i++)
				{
					array.SetValue(items[i], i);
				}
				field.SetValue(target, array);
			}
			else
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in items)
				{
					list.Add(item);
				}
				field.SetValue(target, list);
			}
		}
		else if (type == typeof(string))
		{
			if (value == null)
			{
				field.SetValue(target, "");
			}
		}
		else if (value != null && type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
		{
			// A serializable class the owner made (CommonResources.PickUps): its fields are filled too.
			foreach (var inner in SerializedFields(type))
			{
				FillField(value, owner, inner);
			}
		}
	}

	/// <summary>
	/// The elements of an array or list field: the scene's own objects of the type, else the
	/// table's, else one placeholder of a concrete type.
	/// </summary>
	private List<object> MakeMany(Component owner, string field, Type element)
	{
		var result = new List<object>();
		var values = Placeholders.Values(owner, field);
		if (values != null)
		{
			result.AddRange(values);
			return result;
		}
		if (!IsPrefab(owner.gameObject))
		{
			result.AddRange(_singles.Where(c => element.IsInstanceOfType(c)).Cast<object>());
			if (result.Count > 0)
			{
				return result;
			}
		}
		var kinds = Placeholders.Elements(owner, field) ?? new[] { new Placeholders.Kind { Type = element } };
		var names = new Dictionary<string, int>();
		foreach (var kind in kinds)
		{
			var name = kind.Name ?? (typeof(Component).IsAssignableFrom(kind.Type) || kind.Type == typeof(GameObject) ? kind.Type.Name : field);
			int count;
			names.TryGetValue(name, out count);
			names[name] = ++count;
			var item = Make(owner, count > 1 ? name + count : name, kind.Type, true);
			if (item != null)
			{
				result.Add(item);
			}
		}
		return result;
	}

	/// <summary>
	/// The value of an object field: the scene's own object of the type, or a new placeholder, a
	/// prefab when the field holds one.
	/// </summary>
	private Object Make(Component owner, string field, Type type, bool element)
	{
		var inScene = !IsPrefab(owner.gameObject);
		if (inScene && typeof(Component).IsAssignableFrom(type) && !element)
		{
			var single = Single(type);
			if (single != null)
			{
				return single;
			}
		}
		if (type == owner.GetType())
		{
			// A link to another of its kind (Place.NextPlace) is the art's to make.
			return null;
		}
		type = Placeholders.Concrete(owner, field) ?? type;
		var name = Placeholders.Name(owner, field) ?? field;
		if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
		{
			return Asset(type, name);
		}
		if (type.IsAbstract)
		{
			return null;
		}
		var cacheable = typeof(Cacheable).IsAssignableFrom(type) || typeof(Weapon).IsAssignableFrom(type) || typeof(Bullet).IsAssignableFrom(type);
		var prefab = cacheable || Placeholders.IsPrefabField(owner, field) || (inScene && Placeholders.HoldsPrefabs(owner));
		Component shared;
		if (prefab && Placeholders.IsShared(type) && _shared.TryGetValue(type, out shared))
		{
			return shared;
		}
		GameObject go;
		if (prefab && (inScene || cacheable))
		{
			go = Prefab(Placeholders.PrefabName(type) ?? name);
		}
		else
		{
			// A part the table made already, such as a block's named place, is taken as it is.
			go = Child(Placeholders.Parent(this, owner, field), name);
			var made = type == typeof(GameObject) || type == typeof(Transform) ? null : go.GetComponent(type);
			if (made != null)
			{
				return made;
			}
		}
		if (type == typeof(GameObject))
		{
			Placeholders.ShapeObject(this, owner, field, go);
			return go;
		}
		if (type == typeof(Transform))
		{
			return go.transform;
		}
		var component = Add(go, type);
		var label = go.transform.FindChild("Label");
		if (name != field && label != null)
		{
			// A button renamed for the layout keeps its field's name as caption.
			label.GetComponent<UILabel>().text = field;
		}
		if (prefab && Placeholders.IsShared(type))
		{
			_shared[type] = component;
		}
		return component;
	}

	/// <summary>
	/// A blank asset (material, sound, texture) named after the field.
	/// </summary>
	private static Object Asset(Type type, string name)
	{
		if (type == typeof(AudioClip))
		{
			return new AudioClip(name, Placeholders.ClipLength);
		}
		var asset = (Object)Activator.CreateInstance(type);
		asset.name = name;
		return asset;
	}

	#endregion
}
