// Stand-in for the Unity engine (UnityEngine.Camera); not the real engine.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Renders nothing. Converts points with a plain projection from its transform (scale ignored) over the whole
	/// screen: perspective with a vertical field of view of 60 degrees; aspect is Screen.width / Screen.height.
	/// Viewport (0,0) is bottom left, (1,1) top right; z is the distance along the camera's forward axis.
	/// </summary>
	public class Camera : Behaviour
	{
		private float _fieldOfView = 60;
		private float _nearClipPlane = 0.3f;
		private float[] _layerCullDistances = new float[32];

		public float nearClipPlane { get { return _nearClipPlane; } set { _nearClipPlane = value; } }

		public float[] layerCullDistances
		{
			get { return (float[])_layerCullDistances.Clone(); }
			set { _layerCullDistances = (float[])value.Clone(); }
		}

		private static float Aspect
		{
			get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1; }
		}

		/// <summary>
		/// The first enabled, active camera tagged "MainCamera", or null.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					var camera = (Camera)o;
					if (camera != null && camera.enabled && camera.gameObject.activeInHierarchy && camera.CompareTag("MainCamera"))
						return camera;
				}
				return null;
			}
		}

		/// <summary>
		/// Unity 3 name of main.
		/// </summary>
		public static Camera mainCamera
		{
			get { return main; }
		}

		/// <summary>
		/// Half width and half height of the view at distance z.
		/// </summary>
		private Vector2 HalfSize(float z)
		{
			float halfHeight = (float)Math.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			return new Vector2(halfHeight * Aspect, halfHeight);
		}

		private Vector3 ToLocal(Vector3 viewport)
		{
			Vector2 half = HalfSize(viewport.z);
			return new Vector3((viewport.x - 0.5f) * 2 * half.x, (viewport.y - 0.5f) * 2 * half.y, viewport.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfSize(local.z);
			return new Vector3(local.x / (2 * half.x) + 0.5f, local.y / (2 * half.y) + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * ToLocal(position);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		/// <summary>
		/// The ray from the near plane through that screen point (z ignored).
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 viewport = ScreenToViewportPoint(position);
			Vector3 near = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, _nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, _nearClipPlane + 1));
			return new Ray(near, far - near);
		}
	}
}
