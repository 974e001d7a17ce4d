using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The table that stands in for the missing art: what the code finds by name, tag, layer or
/// value (names, components, parents, sizes, flags and values only).
/// </summary>
public static class Placeholders
{
	/// <summary>
	/// Road blocks: width, length and height of a place, and how far a pit or river lies below.
	/// </summary>
	const float Width = 6f;
	const float Length = 15f;
	const float Height = 4f;
	const float Drop = 6f;

	public const float ClipLength = 1f;

	/// <summary>
	/// What one ruby, or one bullets pickup (rounds), is worth, on the road and among the loot;
	/// the builders lay them in rows of several. Weapon pickups keep 0: a full magazine.
	/// </summary>
	const int PickupValue = 1;

	public class Kind
	{
		public string Name;
		public Type Type;
	}

	/// <summary>
	/// The road's resources, keyed by name (RoadController.ResourcesDict).
	/// </summary>
	public static readonly KeyValuePair<string, Type>[] Areas =
	{
		new KeyValuePair<string, Type>("Intro", typeof(IntroResources)),
		new KeyValuePair<string, Type>("Tutorial", typeof(CanyonResources)),
		new KeyValuePair<string, Type>("Canyon", typeof(CanyonResources)),
		new KeyValuePair<string, Type>("River", typeof(RiverResources)),
		new KeyValuePair<string, Type>("Mines", typeof(MinesResources)),
	};

	static readonly string[] PlayerClips =
	{
		"Run", "RunWithItem", "ThrowItem", "Freefall", "Swim", "Slide", "Jump1", "CrouchBegin1", "CrouchLoop1", "CrouchEnd1",
		"RunShotgunRun", "RunGrenadeLauncherRun", "RunHandgunReload", "RunShotgunReload", "RunGrenadeLauncherReload",
		"RunMacheteSlashLeftToRight", "RunMacheteSlashRightToLeft", "RunMacheteSlashMiddle", "RunHandgunShoot",
		"RunShotgunShoot", "RunGrenadeLauncherShoot", "RunHit", "Stumble", "SlideLeft", "SlideRight", "RunHandgunGet(Put)", "RunShotgunOut",
	};

	static readonly string[] EnemyClips =
	{
		"Attack1", "Attack2", "Attack3", "Attack4", "Run1", "Run2", "Die1", "Die2", "Die3", "Die4", "Idle", "IdleSit", "Idle2Fly",
		"Hit1", "Hit2", "Fly", "Walk", "Walk1",
	};

	static readonly string[] LoopClips = { "Run", "RunWithItem", "Freefall", "Swim", "Slide", "CrouchLoop1", "RunShotgunRun", "RunGrenadeLauncherRun", "Run1", "Run2", "Idle", "IdleSit", "Fly", "Walk", "Walk1", "StoreIconRotation" };

	/// <summary>
	/// Clip lengths other than ClipLength; a jump carries the hero about 9 m, over a pit.
	/// </summary>
	static readonly Dictionary<string, float> ClipLengths = new Dictionary<string, float>
	{
		{ "Jump1", 1.2f }, { "CrouchBegin1", 0.3f }, { "CrouchLoop1", 0.5f }, { "CrouchEnd1", 0.3f }, { "RunHandgunShoot", 0.3f }, { "RunHandgunReload", 0.5f },
		{ "RunMacheteSlashLeftToRight", 0.4f }, { "RunMacheteSlashRightToLeft", 0.4f }, { "RunMacheteSlashMiddle", 0.4f },
	};

	/// <summary>
	/// Clip events, at plain times inside each clip: a firearm fires on its shoot clip's OnShot, the
	/// RGP40's reload clip moves the magazine in four steps (the old one is disposed 0.75 s into the
	/// reload), and each foot of the run cycle lands.
	/// </summary>
	static readonly Dictionary<string, AnimationEvent[]> ClipEvents = new Dictionary<string, AnimationEvent[]>
	{
		{ "RunHandgunShoot", new[] { Event(0.1f, "OnShot") } },
		{ "RunShotgunShoot", new[] { Event(0.1f, "OnShot") } },
		{ "RunGrenadeLauncherShoot", new[] { Event(0.1f, "OnShot") } },
		{ "RunGrenadeLauncherReload", new[] { Event(0.2f, "OnDetachMagazine"), Event(0.4f, "OnThrowMagazine"), Event(0.6f, "OnGetMagazine"), Event(0.8f, "OnAttachMagazine") } },
		{ "Run", new[] { Event(0.25f, "OnLegOnGround"), Event(0.75f, "OnLegOnGround") } },
		{ "RunWithItem", new[] { Event(0.25f, "OnLegOnGround"), Event(0.75f, "OnLegOnGround") } },
	};

	/// <summary>
	/// Names the 720x720 layout looks for, by owner type and field.
	/// </summary>
	static readonly Dictionary<string, string> Names = new Dictionary<string, string>
	{
		{ "MainMenu.PlayButton", "1ButtonPlay" }, { "MainMenu.OptionsButton", "2ButtonOptions" },
		{ "MainMenu.StoreButton", "3ButtonStore" }, { "MainMenu.StatsButton", "4ButtonStats" },
		{ "StatsWindow.Title", "TitleStats" }, { "StatsWindow.MaxRunDistance", "1.1.MaxRun" }, { "StatsWindow.MaxKilled", "1.2.MaxKilled" },
		{ "StatsWindow.TotalRunDistance", "2.1.TotalRunDistance" }, { "StatsWindow.TotalKilled", "2.2.TotalKilled" },
		{ "StatsWindow.TotalRunsCount", "2.3.TotalRunsCount" }, { "StatsWindow.TotalRubiesCollected", "2.4.TotalRubiesCollected" },
		{ "StoreWindow.Title", "StoreTitle" }, { "StoreWindow.ScrollLeft", "PurchasesLeftBtn" }, { "StoreWindow.ScrollRight", "PurchasesRightBtn" },
		{ "InAppStoreWindow.Title", "StoreTitle" }, { "InAppStoreWindow.ScrollLeft", "PurchasesLeftBtn" }, { "InAppStoreWindow.ScrollRight", "PurchasesRightBtn" },
		{ "OptionsMenu.Title", "OptionTitle" },
	};

	/// <summary>
	/// Prefab names the code keys on (PlayerPrefs "Picked_" keys, block names).
	/// </summary>
	static readonly Dictionary<Type, string> PrefabNames = new Dictionary<Type, string>
	{
		{ typeof(HandgunPickup), "Handgun" }, { typeof(ShotgunPickup), "Shotgun" }, { typeof(GrenadeLauncherRGP40Pickup), "GrenadeLauncherRGP40" },
		{ typeof(RiverIn), "RiverIn" },
	};

	static readonly Kind[] Turns = K(typeof(LeftTurn), typeof(RightTurn), typeof(UpTurn), typeof(DownTurn));
	static readonly Kind[] Decorations = K(typeof(Decoration), typeof(StoneDecoration));
	static readonly Kind[] RoadStones = { N(typeof(CommonObstacle), "RoadStone1"), N(typeof(CommonObstacle), "RoadStone2"), N(typeof(CommonObstacle), "RoadStone3") };
	static readonly Kind[] Cliffs = { N(typeof(CommonObstacle), "Trunk"), N(typeof(CommonObstacle), "OverhangCliff1"), N(typeof(CommonObstacle), "OverhangCliff2") };

	/// <summary>
	/// What the arrays hold, by owner (type name or, for the road's resources, object name) and field.
	/// </summary>
	static readonly Dictionary<string, Kind[]> ElementTable = new Dictionary<string, Kind[]>
	{
		{ "ZonesResources.Zones", K(typeof(Zone), typeof(Zone), typeof(Zone), typeof(Zone), typeof(Zone)) },
		{ "ZonesResources.Overhangs", K(typeof(Material), typeof(Material), typeof(Material), typeof(Material), typeof(Material)) },
		{ "CommonResources.AllWeapons", K(typeof(HandgunPickup), typeof(ShotgunPickup), typeof(GrenadeLauncherRGP40Pickup)) },
		{ "CommonResources.AllEnemyWeapons", K(typeof(GameObject), typeof(GameObject)) },
		{ "CanyonResources.Liana", K(typeof(Liana)) },
		{ "RiverResources.Liana", K(typeof(Liana)) },
		{ "Intro.Straights", K(typeof(IntroCave)) },
		{ "Tutorial.Straights", K(typeof(Road)) },
		{ "Tutorial.Turns", Turns },
		{ "Tutorial.Forks", new[] { N(typeof(RiverIn)), N(typeof(PitFork), "TutorialPitFork"), N(typeof(PitFork), "TutorialPitFork2"), N(typeof(LeftFork)), N(typeof(RightFork)) } },
		{ "Tutorial.Enemies", K(typeof(TutorialZombie), typeof(TutorialOrc), typeof(Zombie), typeof(Orc), typeof(Werewolf)) },
		{ "Tutorial.Decorations", Decorations },
		{ "Tutorial.Stone", RoadStones },
		{ "Tutorial.Overhangs2", Cliffs },
		{ "Canyon.Straights", K(typeof(Road)) },
		{ "Canyon.Turns", Turns },
		{ "Canyon.Forks", K(typeof(RiverIn), typeof(PitFork), typeof(LeftFork), typeof(RightFork)) },
		{ "Canyon.Enemies", K(typeof(Zombie), typeof(Orc), typeof(Werewolf), typeof(Boulder)) },
		{ "Canyon.Decorations", Decorations },
		{ "Canyon.Stone", RoadStones },
		{ "Canyon.Overhangs2", Cliffs },
		{ "River.Straights", K(typeof(River), typeof(RiverMiddle)) },
		{ "River.Enemies", K(typeof(Bat)) },
		{ "River.Stone", new[] { N(typeof(RiverStone), "RiverStone1"), N(typeof(RiverStone), "RiverStone2") } },
		{ "River.AfterRiverExit", new[] { N(typeof(Road), "AfterRiverExit") } },
		{ "Mines.Straights", K(typeof(Cave)) },
		{ "Mines.Forks", K(typeof(LeftFork), typeof(RightFork)) },
		{ "Mines.Enemies", K(typeof(Zombie), typeof(Orc), typeof(Werewolf)) },
		{ "Mines.Bars", new[] { N(typeof(Decoration), "Bars") } },
	};

	static Kind[] K(params Type[] types)
	{
		return types.Select(t => N(t)).ToArray();
	}

	static Kind N(Type type, string name = null)
	{
		return new Kind { Type = type, Name = name };
	}

	static string Key(Component owner, string field)
	{
		return owner.GetType().Name + "." + field;
	}

	public static Kind[] Elements(Component owner, string field)
	{
		Kind[] kinds;
		if (ElementTable.TryGetValue(owner.name + "." + field, out kinds) || ElementTable.TryGetValue(Key(owner, field), out kinds))
		{
			return kinds;
		}
		return null;
	}

	/// <summary>
	/// Values of non-object lists.
	/// </summary>
	public static object[] Values(Component owner, string field)
	{
		if (owner is ImageSelector && field == "Images")
		{
			return Enum.GetNames(typeof(HUD.CrosshairType));
		}
		return null;
	}

	public static string Name(Component owner, string field)
	{
		string name;
		return Names.TryGetValue(Key(owner, field), out name) ? name : null;
	}

	public static string PrefabName(Type type)
	{
		string name;
		return PrefabNames.TryGetValue(type, out name) ? name : null;
	}

	/// <summary>
	/// The concrete type of a field declared abstract.
	/// </summary>
	public static Type Concrete(Component owner, string field)
	{
		if (field == "BulletsType")
		{
			return owner is Handgun ? typeof(HandgunBullets) : owner is Shotgun ? typeof(ShotgunBullets) : owner is GrenadeLauncherRGP40 ? typeof(GrenadeLauncherBullets) : null;
		}
		if (owner is MinesResources && field.Contains("Trolley"))
		{
			return typeof(Trolley);
		}
		return null;
	}

	/// <summary>
	/// Fields left empty, or set by Link.
	/// </summary>
	public static bool Skip(Component owner, string field)
	{
		return (field == "Bullet" && !(owner is GrenadeLauncherRGP40))
			|| (owner is MessageBox && field.EndsWith("Label") && field.StartsWith("Btn"))
			|| (owner is InAppStoreWindow && field.EndsWith("GO"));
	}

	public static bool IsPrefabField(Component owner, string field)
	{
		return owner is GameUI && field.EndsWith("Prefab");
	}

	/// <summary>
	/// Owners whose every object field is a prefab.
	/// </summary>
	public static bool HoldsPrefabs(Component owner)
	{
		return owner is LevelResources || owner is CommonResources || owner is ZonesResources;
	}

	/// <summary>
	/// Prefabs one per type, whichever field asks (the pickups of AllWeapons, PickUps, Loot and
	/// Weapon.BulletsType).
	/// </summary>
	public static bool IsShared(Type type)
	{
		return typeof(PickUp).IsAssignableFrom(type);
	}

	/// <summary>
	/// Where a field's placeholder goes: under its owner, or a named part of it.
	/// </summary>
	public static GameObject Parent(SceneBuilder b, Component owner, string field)
	{
		var go = owner.gameObject;
		if (owner is OptionsMenu && field != "Title" && field != "Controls" && field != "ResetConfirmDialog")
		{
			return b.Child(go, "Controls");
		}
		if ((owner is StoreWindow || owner is InAppStoreWindow) && field.StartsWith("Total"))
		{
			return b.Child(go, field.Replace("Count", "Counter"));
		}
		if (owner is HUD && field.EndsWith("Btn") && field != "PauseImageBtn")
		{
			return b.Child(go, "WeaponsToolbar");
		}
		return go;
	}

	#region Shapes

	/// <summary>
	/// Children, components and values a component of this type has in the art.
	/// </summary>
	public static void Shape(SceneBuilder b, Component c)
	{
		var go = c.gameObject;
		if (c is PanelWindow)
		{
			b.Add<UIPanel>(go);
		}
		if (c is UIImageButton || c is BackButton || c is UIButtonOffset)
		{
			b.Child(go, "Icon", typeof(UISprite));
			Label(b, go, "Label", go.name);
			b.Add<UIAnchor>(go);
		}
		if (c is MessageBox || c is BackButton)
		{
			b.Add<BoxCollider>(go);
		}
		else if (c is ImageSelector)
		{
			b.Add<UISprite>(b.Child(go, "Sprite")).atlas = Atlas(b);
			b.Child(go, "LeftArrow", typeof(UISprite));
			b.Child(go, "RightArrow", typeof(UISprite));
		}
		else if (c is RadioButton)
		{
			b.Child(go, "OnSprite", typeof(UISprite));
			b.Child(go, "OffSprite", typeof(UISprite));
		}
		else if (c is WeaponInfoTable)
		{
			foreach (var weapon in new[] { "Machete", "Handgun", "Shotgun", "GrenadeLauncherRGP40" })
			{
				b.Child(go, weapon, typeof(UISprite));
			}
		}
		else if (c is HUD)
		{
			b.Child(go, "AnchorTopLeft", typeof(UIAnchor));
			b.Child(go, "WeaponsToolbar", typeof(UIAnchor));
			b.Child(go, "AnchorBottomLeft");
		}
		else if (c is StoreWindow || c is InAppStoreWindow)
		{
			Clips(b, b.Child(go, "RubyIcon"), "StoreIconRotation");
		}
		else if (c is Player)
		{
			go.layer = LayerMask.NameToLayer("PlayerMob");
			var body = b.Add<CapsuleCollider>(b.Child(go, "Body"));
			body.center = new Vector3(0, 1, 0);
			b.Child(go, "TargetTrigger").transform.localPosition = new Vector3(0, 1, 0);
			b.Child(go, "Model", typeof(PlayerModelController));
			b.Child(go, "Dust", typeof(Dust));
			var shadow = b.Child(go, "Shadow", typeof(Shadow));
			b.Child(shadow, "Plane", typeof(Renderer));
			b.Child(shadow, "Projector", typeof(Projector));
			b.Child(go, "HealthbarAnchorX").transform.localPosition = new Vector3(0, 2.2f, 0);
			b.Child(go, "LifeBar").transform.localPosition = new Vector3(0, 1.2f, 0);
		}
		else if (c is PlayerModelController)
		{
			Clips(b, go, PlayerClips);
		}
		else if (c is Dust || c is Debris)
		{
			b.Add<ParticleSystem>(go);
		}
		else if (c is Shadow || c is Crack)
		{
			b.Child(go, "Projector", typeof(Projector));
		}
		else if (c is Blood)
		{
			b.Child(go, "Particles", typeof(ParticleSystem));
			b.Child(go, "Floor");
		}
		else if (c is Pieces)
		{
			b.Child(go, "Piece", typeof(Rigidbody));
		}
		else if (c is Firearms)
		{
			// The muzzle flash's light, animated on each shot.
			b.Child(b.Child(go, "Fire", typeof(ParticleSystem)), "Light", typeof(Animation));
			b.Child(go, c is GrenadeLauncherRGP40 ? "Magazine" : "Shells", c is GrenadeLauncherRGP40 ? new Type[0] : new[] { typeof(ParticleSystem) });
			// The launcher ejects no shells: its magazine change is its own effect.
			((Firearms)c).HasOwnCartridgesPS = c is GrenadeLauncherRGP40;
		}
		else if (c is Enemy)
		{
			ShapeEnemy(b, (Enemy)c);
		}
		else if (c is PickUp)
		{
			go.layer = LayerMask.NameToLayer("Pickups");
			Box(b.Add<BoxCollider>(go), new Vector3(0, 0.5f, 0), Vector3.one);
			if (c is Ruby || c is BulletsPickup)
			{
				((PickUp)c).Value = PickupValue;
			}
		}
		else if (c is Obstacle)
		{
			var box = b.Add<BoxCollider>(go);
			var head = go.name.StartsWith("OverhangCliff") || go.name == "Trunk";
			Box(box, new Vector3(0, head ? 2.1f : 0.6f, 0), new Vector3(1.5f, head ? 1.8f : 1.2f, 1f));
			((Obstacle)c).HitCollider = box;
		}
		else if (c is StoneDecoration)
		{
			b.Child(go, "Model", typeof(Renderer));
		}
		else if (c is BlockBase)
		{
			Block(b, (BlockBase)c);
		}
	}

	/// <summary>
	/// A GameObject field's placeholder.
	/// </summary>
	public static void ShapeObject(SceneBuilder b, Component owner, string field, GameObject go)
	{
		if (owner is HUD && field.EndsWith("Btn"))
		{
			b.Child(go, "Weapon", typeof(UISprite));
			Label(b, go, "Label", "");
		}
		else if (owner is HUD && field == "Crosshair")
		{
			b.Child(go, "Sprite", typeof(UISprite));
		}
		else if (field == "PurchasesPanel")
		{
			b.Add<UIDraggablePanel>(go);
			b.Child(go, "Purchases");
		}
		else if (owner is OptionsMenu && field == "Title")
		{
			b.Add<UIAnchor>(go);
		}
		else if (field == "Torch")
		{
			b.Add<Rigidbody>(go);
		}
		else if (field == "BulletTrail")
		{
			b.Add<TrailRenderer>(go);
		}
		else if (field == "Explosion")
		{
			b.Add<AudioSource>(go);
		}
	}

	/// <summary>
	/// Links made once every field is filled, and the windows that start inactive.
	/// </summary>
	public static void Link(SceneBuilder b)
	{
		foreach (var box in b.Singles.OfType<MessageBox>())
		{
			var buttons = new[] { box.Btn1, box.Btn2, box.Btn3, box.DownPremVersBtn };
			foreach (var button in buttons)
			{
				b.Add<UIPanel>(button.gameObject);
			}
			box.Btn1Label = LabelOf(box.Btn1);
			box.Btn2Label = LabelOf(box.Btn2);
			box.Btn3Label = LabelOf(box.Btn3);
			LabelOf(box.DownPremVersBtn).text = "Premium version";
			box.gameObject.SetActive(false);
		}
		foreach (var store in b.Singles.OfType<InAppStoreWindow>())
		{
			store.Buy2000RubiesGO = store.Buy2000Rubies.gameObject;
			store.Buy10000RubiesGO = store.Buy10000Rubies.gameObject;
			store.Buy50000RubiesGO = store.Buy50000Rubies.gameObject;
			store.BuyRemoveAdsGO = store.BuyRemoveAds.gameObject;
		}
		foreach (var table in b.Singles.OfType<WeaponInfoTable>())
		{
			table.gameObject.SetActive(false);
		}
	}

	static UILabel LabelOf(Component button)
	{
		return button.transform.FindChild("Label").GetComponent<UILabel>();
	}

	static void Label(SceneBuilder b, GameObject parent, string name, string text)
	{
		b.Add<UILabel>(b.Child(parent, name)).text = text;
	}

	static UIAtlas _atlas;

	/// <summary>
	/// The crosshair atlas: a sprite per HUD.CrosshairType, kept outside the scene.
	/// </summary>
	static UIAtlas Atlas(SceneBuilder b)
	{
		if (_atlas == null)
		{
			_atlas = b.Add<UIAtlas>(b.Prefab("CrosshairAtlas"));
			foreach (var name in Enum.GetNames(typeof(HUD.CrosshairType)))
			{
				_atlas.spriteList.Add(new UIAtlas.Sprite { name = name });
			}
		}
		return _atlas;
	}

	static void Clips(SceneBuilder b, GameObject go, params string[] names)
	{
		var animation = b.Add<Animation>(go);
		foreach (var name in names)
		{
			float length;
			var clip = new AnimationClip(name, ClipLengths.TryGetValue(name, out length) ? length : ClipLength);
			clip.wrapMode = LoopClips.Contains(name) ? WrapMode.Loop : WrapMode.Once;
			AnimationEvent[] events;
			if (ClipEvents.TryGetValue(name, out events))
			{
				foreach (var evt in events)
				{
					clip.AddEvent(evt);
				}
			}
			animation.AddClip(clip, name);
		}
	}

	static AnimationEvent Event(float time, string functionName)
	{
		return new AnimationEvent { time = time, functionName = functionName };
	}

	static void Box(BoxCollider box, Vector3 center, Vector3 size)
	{
		box.isTrigger = true;
		box.center = center;
		box.size = size;
	}

	/// <summary>
	/// A trigger child with a TriggerDispatcher.
	/// </summary>
	static GameObject Trigger(SceneBuilder b, GameObject parent, string name, Vector3 center, Vector3 size)
	{
		var go = b.Child(parent, name);
		Box(b.Add<BoxCollider>(go), center, size);
		b.Add<TriggerDispatcher>(go);
		return go;
	}

	static void ShapeEnemy(SceneBuilder b, Enemy enemy)
	{
		var go = enemy.gameObject;
		// Its voice: the death cry plays through it.
		b.Add<AudioSource>(go);
		Trigger(b, go, "AttackRange", new Vector3(0, 1, 0.5f), Vector3.one);
		foreach (var name in new[] { "TargetTrigger", "HeadTargetTrigger" })
		{
			var trigger = b.Child(go, name);
			trigger.tag = name;
			trigger.layer = LayerMask.NameToLayer("EnemyTarget");
			var head = name.StartsWith("Head");
			Box(b.Add<BoxCollider>(trigger), new Vector3(0, head ? 1.75f : 0.9f, 0), head ? new Vector3(0.5f, 0.5f, 0.5f) : new Vector3(1, 1.8f, 1));
		}
		if (enemy is Boulder)
		{
			// The rock: what it rolls into gets its contact (Mobility.Contact).
			Box(b.Add<BoxCollider>(go), new Vector3(0, 1, 0), new Vector3(2, 2, 2));
		}
		if (enemy is People)
		{
			var modelGo = b.Child(go, "Model");
			Clips(b, modelGo, EnemyClips);
			b.Add(modelGo, enemy is Zombie ? typeof(ZombieModelController) : enemy is Orc ? typeof(OrcModelConroller) : enemy is Werewolf ? typeof(WerewolfModelController) : typeof(BatModelController));
		}
	}

	/// <summary>
	/// A place of a block (a branch unless it is the start): a trigger box from bottom to top,
	/// length long from its origin, and the exit anchor (tagged FinishAnchor) at its far end.
	/// </summary>
	static Place AddPlace(SceneBuilder b, GameObject block, string name, Place.Type kind, bool start, Vector3 at, float length, float bottom, string exit, float exitYaw = 0)
	{
		var go = b.Child(block, name);
		go.transform.localPosition = at;
		var place = b.Add<Place>(go);
		place.Kind = kind;
		place.Start = start;
		place.Branch = !start;
		place.Finish = exit != null || (start && !(block.GetComponent<BlockBase>() is Fork));
		place.GroundOffset = bottom;
		// An overhang's place stays below its head-height trigger.
		var top = bottom < 0 ? 0.5f : block.GetComponent<Overhang>() != null ? 1f : Height;
		Box(go.GetComponent<BoxCollider>(), new Vector3(0, (top + bottom) / 2, length / 2), new Vector3(Width, top - bottom, length));
		if (exit != null)
		{
			var anchor = b.Child(go, exit);
			anchor.tag = "FinishAnchor";
			anchor.transform.localPosition = new Vector3(0, bottom, length);
			anchor.transform.localRotation = Quaternion.Euler(0, exitYaw, 0);
		}
		return place;
	}

	static void Block(SceneBuilder b, BlockBase block)
	{
		var go = block.gameObject;
		var runnable = Place.Type.Runnable;
		if (block is PitFork || block is RiverIn)
		{
			// The hole lies below the road between the start and the way on; a jump clears it.
			var pit = block is PitFork;
			AddPlace(b, go, "Start", runnable, true, Vector3.zero, 3, 0, null);
			AddPlace(b, go, pit ? "Top" : "Coast", runnable, false, new Vector3(0, 0, 8), Length, 0, pit ? "TopExit" : "CoastExit");
			AddPlace(b, go, pit ? "Pit" : "River", pit ? Place.Type.FreeFall : Place.Type.Swimmable, false, new Vector3(0, 0, 3), 5, -Drop, pit ? "BottomExit" : "RiverExit");
		}
		else if (block is RiverOut)
		{
			AddPlace(b, go, "River", Place.Type.Swimmable, true, Vector3.zero, 10, 0, null);
			AddPlace(b, go, "LeftExit", runnable, false, new Vector3(-Width / 2, 0, 10), Length, 0, "ToRoadLeft", -90);
			AddPlace(b, go, "RightExit", runnable, false, new Vector3(Width / 2, 0, 10), Length, 0, "ToRoadRight", 90);
		}
		else if (block is CrossroadFork)
		{
			AddPlace(b, go, "Start", runnable, true, Vector3.zero, 5, 0, null);
			AddPlace(b, go, "Left", runnable, false, new Vector3(-Width / 2, 0, 5), Length, 0, "LeftExit", -90);
			AddPlace(b, go, "Right", runnable, false, new Vector3(Width / 2, 0, 5), Length, 0, "RightExit", 90);
		}
		else
		{
			var length = block is UpTurn || block is DownTurn ? 2 * Length : Length;
			var kind = block is River ? Place.Type.Swimmable : runnable;
			AddPlace(b, go, block is RiverMiddle ? "RiverPlace" : "Place", kind, true, Vector3.zero, length, 0, null).IsOverhang = block is Overhang;
		}

		if (block is Overhang)
		{
			// Head height: a crouch passes under it.
			Trigger(b, go, "OverhangTrigger", new Vector3(0, 2.6f, Length / 2), new Vector3(Width, 2.8f, 1));
		}
		else if (block is Threshold)
		{
			// Foot height: a jump clears it.
			Trigger(b, go, "ThresholdTrigger", new Vector3(0, 0.25f, Length / 2), new Vector3(Width, 0.5f, 0.5f));
		}
		if (block is Overhang || block is Threshold || block is Passage || block is PitFork)
		{
			b.Child(b.Child(go, "Model"), "Mesh", typeof(Renderer));
		}
		if (block is River || block is RiverOut)
		{
			var kinds = (SpawnSpot.SpawnSpotType[])Enum.GetValues(typeof(SpawnSpot.SpawnSpotType));
			for (var i = 0; i < kinds.Length; i++)
			{
				var spot = b.Child(go, "SpawnSpot" + kinds[i]);
				spot.transform.localPosition = new Vector3(2 - 2 * i, 1 + i, 4 + 4 * i);
				b.Add<SpawnSpot>(spot).SpotType = kinds[i];
			}
		}
		if (block is Cave)
		{
			b.Child(go, "DecorationPlaceLeft", typeof(DecorationPlace)).transform.localPosition = new Vector3(-Width / 2, 2, Length / 3);
			b.Child(go, "DecorationPlaceRight", typeof(DecorationPlace)).transform.localPosition = new Vector3(Width / 2, 2, 2 * Length / 3);
		}
	}

	#endregion
}
