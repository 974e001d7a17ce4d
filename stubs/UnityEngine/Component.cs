// Stand-in for the Unity engine (UnityEngine.Component, UnityEngine.Behaviour); not the real engine.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		public Transform transform
		{
			get { return _gameObject.transform; }
		}

		public override string name
		{
			get { return _gameObject != null ? _gameObject.name : base.name; }
			set { _gameObject.name = value; }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public ParticleSystem particleSystem
		{
			get { return GetComponent<ParticleSystem>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public bool CompareTag(string tag)
		{
			// Tags are compared here as plain strings, so a tag that is not defined in the project
			// just gives false, unlike Unity, which reports such a tag as an error.
			return _gameObject.CompareTag(tag);
		}

		public T GetComponent<T>() where T : Component
		{
			return _gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return _gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return _gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return _gameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return _gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>() where T : Component
		{
			return _gameObject.GetComponentInParent<T>();
		}

		/// <summary>Called on a component made by Instantiate after its fields were copied from the original.</summary>
		protected internal virtual void OnCloned(Component original)
		{
		}

		internal override void DestroyNow()
		{
			if (_dead)
				return;
			Behaviour b = this as Behaviour;
			if (b != null)
				b.Sleep();
			Finish();
			_gameObject._components.Remove(this);
		}

		/// <summary>OnDestroy (if it was awoken) and marks the component destroyed.</summary>
		internal void Finish()
		{
			MonoBehaviour mb = this as MonoBehaviour;
			if (mb != null && !_dead)
			{
				mb.StopAllCoroutines();
				if (mb._awoken)
					Messages.Send(mb, "OnDestroy");
				MonoBehaviour.All.Remove(mb);
			}
			_dead = true;
		}
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		internal bool _awoken;
		internal bool _onEnableSent;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				if (value)
					Wake();
				else
					Disable();
			}
		}

		/// <summary>Awake (once) and OnEnable when the object is live in the scene.</summary>
		internal void Wake()
		{
			if (_dead || EngineHost._loading || !_gameObject.IsLive)
				return;
			MonoBehaviour mb = this as MonoBehaviour;
			if (!_awoken)
			{
				_awoken = true;
				if (mb != null)
					Messages.Send(mb, "Awake");
			}
			if (_enabled && !_onEnableSent && !_dead && _gameObject.IsLive)
			{
				_onEnableSent = true;
				if (mb != null)
				{
					Messages.Send(mb, "OnEnable");
					MonoBehaviour.PendingStarts.Add(mb);
				}
			}
		}

		internal void Disable()
		{
			if (!_onEnableSent)
				return;
			_onEnableSent = false;
			MonoBehaviour mb = this as MonoBehaviour;
			if (mb != null)
				Messages.Send(mb, "OnDisable");
		}

		/// <summary>The object left the live scene: OnDisable, and its coroutines stop.</summary>
		internal void Sleep()
		{
			Disable();
			MonoBehaviour mb = this as MonoBehaviour;
			if (mb != null)
				mb.StopAllCoroutines();
		}
	}
}
