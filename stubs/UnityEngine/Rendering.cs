// Stand-in for the Unity engine (UnityEngine.Renderer, Material, Texture, Texture2D, LineRenderer, TrailRenderer, Projector); not the real engine.
namespace UnityEngine
{
	/// <summary>
	/// Drawing settings only; nothing is drawn.
	/// </summary>
	public class Renderer : Component
	{
		private bool _enabled = true;
		private Material[] _materials = new Material[0];

		public bool enabled { get { return _enabled; } set { _enabled = value; } }

		/// <summary>
		/// The first material; a renderer that has none gets a new blank one on first read.
		/// </summary>
		public Material material
		{
			get
			{
				if (_materials.Length == 0 || _materials[0] == null)
					material = new Material();
				return _materials[0];
			}
			set
			{
				if (_materials.Length == 0)
					_materials = new Material[1];
				_materials[0] = value;
			}
		}

		public Material[] materials
		{
			get { return (Material[])_materials.Clone(); }
			set { _materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}
	}

	public class Material : Object
	{
		private Vector2 _mainTextureOffset;

		public Vector2 mainTextureOffset { get { return _mainTextureOffset; } set { _mainTextureOffset = value; } }
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class LineRenderer : Renderer
	{
		public void SetColors(Color start, Color end)
		{
		}

		public void SetPosition(int index, Vector3 position)
		{
		}
	}

	public class TrailRenderer : Renderer
	{
	}

	public class Projector : Behaviour
	{
		private float _fieldOfView = 60;

		public float fieldOfView { get { return _fieldOfView; } set { _fieldOfView = value; } }
	}
}
