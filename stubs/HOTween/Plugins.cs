// Stand-in for the HOTween plug-in's value plug-ins (the plug-in base, PlugVector3Path, PlugVector3Y); not the real HOTween.
using System;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	/// <summary>
	/// Drives one named field or property of a tween's target.
	/// </summary>
	public abstract class TweenPlugin
	{
		internal string propName;
		internal bool hasEase;
		internal EaseType easeType;
		private object _target;
		private PropertyInfo _property;
		private FieldInfo _field;

		/// <summary>
		/// Finds the named member on the target or its base classes; false if there is none.
		/// </summary>
		internal bool Bind(object target)
		{
			_target = target;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				PropertyInfo property = type.GetProperty(propName, flags);
				if (property != null && property.CanRead && property.CanWrite)
				{
					_property = property;
					return true;
				}
				FieldInfo field = type.GetField(propName, flags);
				if (field != null)
				{
					_field = field;
					return true;
				}
			}
			return false;
		}

		internal object GetValue()
		{
			return _property != null ? _property.GetValue(_target, null) : _field.GetValue(_target);
		}

		internal void SetValue(object value)
		{
			if (_property != null)
			{
				_property.SetValue(_target, value, null);
			}
			else
			{
				_field.SetValue(_target, value);
			}
		}

		/// <summary>
		/// Called when the tween starts, with the member's value then.
		/// </summary>
		internal abstract void Startup(object startValue);

		/// <summary>
		/// The member's value at eased fraction e (0 start, 1 end).
		/// </summary>
		internal abstract object Evaluate(float e);
	}

	/// <summary>
	/// A plain end value: float (numeric end values converted), Vector2, Vector3 or Quaternion.
	/// </summary>
	internal class PlugValue : TweenPlugin
	{
		private object _start;
		private object _end;

		internal PlugValue(object endVal)
		{
			_end = endVal;
		}

		internal override void Startup(object startValue)
		{
			_start = startValue;
			if (startValue is float && _end is IConvertible)
			{
				_end = Convert.ToSingle(_end);
			}
			if (startValue == null || _end == null || startValue.GetType() != _end.GetType()
			    || !(startValue is float || startValue is Vector2 || startValue is Vector3 || startValue is Quaternion))
			{
				throw new ArgumentException(string.Format("HOTween: cannot tween '{0}' from {1} to {2}", propName, startValue, _end));
			}
		}

		internal override object Evaluate(float e)
		{
			if (_start is float)
			{
				float a = (float)_start;
				return a + ((float)_end - a) * e;
			}
			if (_start is Vector2)
			{
				Vector2 a = (Vector2)_start;
				Vector2 b = (Vector2)_end;
				return new Vector2(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e);
			}
			if (_start is Vector3)
			{
				Vector3 a = (Vector3)_start;
				return a + ((Vector3)_end - a) * e;
			}
			return Slerp((Quaternion)_start, (Quaternion)_end, e);
		}

		private static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			float sign = dot < 0f ? -1f : 1f;
			dot *= sign;
			float wa = 1f - t;
			float wb = t * sign;
			if (dot < 0.9995f)
			{
				double angle = Math.Acos(dot);
				double sin = Math.Sin(angle);
				wa = (float)(Math.Sin((1f - t) * angle) / sin);
				wb = (float)(Math.Sin(t * angle) / sin) * sign;
			}
			float x = a.x * wa + b.x * wb;
			float y = a.y * wa + b.y * wb;
			float z = a.z * wa + b.z * wb;
			float w = a.w * wa + b.w * wb;
			float length = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
			return new Quaternion(x / length, y / length, z / length, w / length);
		}
	}

	/// <summary>
	/// Moves a Vector3 along a curve through the path's points, at an even speed, with its own ease.
	/// </summary>
	public class PlugVector3Path : TweenPlugin
	{
		private readonly Vector3[] _path;
		private readonly float[] _lengths;
		private readonly float _totalLength;

		public PlugVector3Path(Vector3[] points, EaseType ease, PathType pathType)
		{
			_path = points;
			hasEase = true;
			easeType = ease;
			_lengths = new float[Math.Max(points.Length - 1, 0)];
			for (int i = 0; i < _lengths.Length; i++)
			{
				_lengths[i] = Vector3.Distance(points[i], points[i + 1]);
				_totalLength += _lengths[i];
			}
		}

		internal override void Startup(object startValue)
		{
			if (!(startValue is Vector3))
			{
				throw new ArgumentException(string.Format("HOTween: '{0}' is not a Vector3", propName));
			}
		}

		internal override object Evaluate(float e)
		{
			if (_lengths.Length == 0)
			{
				return _path[0];
			}
			// Finds the segment holding distance e * length, then the Catmull-Rom point in it.
			float distance = e * _totalLength;
			int i = 0;
			while (i < _lengths.Length - 1 && distance > _lengths[i])
			{
				distance -= _lengths[i];
				i++;
			}
			float u = _lengths[i] > 0f ? Mathf.Clamp01(distance / _lengths[i]) : 1f;
			Vector3 p0 = _path[i > 0 ? i - 1 : i];
			Vector3 p1 = _path[i];
			Vector3 p2 = _path[i + 1];
			Vector3 p3 = _path[i + 2 < _path.Length ? i + 2 : i + 1];
			return 0.5f * (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u)
			               + (p1 * 3f - p0 - p2 * 3f + p3) * (u * u * u));
		}
	}

	/// <summary>
	/// Tweens only the y of a Vector3 to an end value; x and z stay as they are.
	/// </summary>
	public class PlugVector3Y : TweenPlugin
	{
		private readonly float _end;
		private float _start;

		public PlugVector3Y(float endValue)
		{
			_end = endValue;
		}

		internal override void Startup(object startValue)
		{
			if (!(startValue is Vector3))
			{
				throw new ArgumentException(string.Format("HOTween: '{0}' is not a Vector3", propName));
			}
			_start = ((Vector3)startValue).y;
		}

		internal override object Evaluate(float e)
		{
			Vector3 value = (Vector3)GetValue();
			return new Vector3(value.x, _start + (_end - _start) * e, value.z);
		}
	}
}
