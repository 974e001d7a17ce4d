/*
 * Marks a box-shaped trigger area on a road block and reports trigger enter and exit to
 * subscribers through events. The owning BlockBase is found lazily in the parent hierarchy and
 * cached, and the size, the block-relative center and a finish anchor are derived from the
 * BoxCollider and the child objects. Each instance gets a sequence number in Awake, and ToString
 * is the only place that number is read.
 */
using System;
using UnityEngine;
using UnityExtension;

/// <summary>
/// Площадка над кубом.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Scripts/RoadBuilding/Place")]
public class Place : MonoBehaviour
{
	/// <summary>
	/// Поверхности.
	/// </summary>
	public enum Type
	{
		Runnable,
		Slippery,
		Swimmable,
		FreeFall
	}

	public Type Kind;
	public bool Start;
	public bool Finish;
	public bool Branch;
	public bool Smooth;
	public bool IsOverhang;
	public Place NextPlace;

	BlockBase _block;
	/// <summary>
	/// Shared by all instances; each Awake takes the current value and then increments it, so ids
	/// follow the order in which places awake.
	/// </summary>
	static int _id;
	int Id;
	public float GroundOffset;

	private void Awake()
	{
		Id = _id++;
	}

	/// <summary>
	/// Получить проекцию точки на площадку.
	/// </summary>
	/// <returns>Проекция.</returns>
	public Vector3 GetProjection(Vector3 position)
	{
		var relative = transform.InverseTransformPoint(position);
		// Zeroing the local y projects the point onto the place's local XZ plane; for example
		// local (2, 5, 3) becomes (2, 0, 3) before it is turned back into world space.
		relative.Set(relative.x, 0, relative.z);

		return transform.TransformPoint(relative);
	}

	/// <summary>
	/// Блок к которому пренадлежит Place.
	/// </summary>
	public BlockBase Block
	{
		get
		{
			// Only a successful search is cached; a failed search is repeated on every access.
			if (_block == null)
				_block = NGUITools.FindInParents<BlockBase>(gameObject);

			// Only debug builds throw here; other builds return null to the caller.
			if (Debug.isDebugBuild && _block == null)
			{
				// загружен не тот префаб или он собран не правильно
				throw new InvalidOperationException("Place dont belongs to BlockBase!");
			}

			return _block;
		}
	}

	/// <summary>
	/// Размеры куба.
	/// </summary>
	public Vector3 Size
	{
		// This is the collider's local size, so the transform's scale is not applied.
		get { return ((BoxCollider)collider).size; }
	}

	/// <summary>
	/// Центр в координатах блока.
	/// </summary>
	public Vector3 Center
	{
		get { return Block.transform.InverseTransformPoint(collider.bounds.center); }
	}

	Transform _finishAnchor;

	/// <summary>
	/// Anchor where player is exchanged to new blockBase.
	/// </summary>
	public Transform FinishAnchor
	{
		get
		{
			if (!Finish)
				Debug.LogWarning("Get FinishAnchor of non finish Place");

			if (_finishAnchor == null)
			{
				// Lookup order is a child with the FinishAnchor tag, then for a start place a new
				// child placed Size.z along local forward, then the place's own transform;
				// whichever is found is cached.
				var res = transform.FindChildTagRecursively("FinishAnchor");
				if (res)
					_finishAnchor = res.transform;
				else
				{
					if (Start)
					{
						var go = new GameObject("FinishAnchor");
						go.transform.parent = this.transform;
						go.transform.localPosition = new Vector3(0, 0, Size.z);
						go.transform.rotation = transform.rotation;
						_finishAnchor = go.transform;
					}
					else
					{
						_finishAnchor = transform;
					}
				}
			}

			return _finishAnchor;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		// Inactive places ignore enter events, while exit events are still raised.
		if (!gameObject.activeSelf)
			return;

		DoTriggerEnter(other);
	}

	private void DoTriggerEnter(Collider other)
	{
		if(TriggerEnter != null)
			TriggerEnter.Invoke(this, other);
	}

	public event Action<Place, Collider> TriggerEnter;

	private void OnTriggerExit(Collider other)
	{
		DoTriggerExit(other);
	}

	private void DoTriggerExit(Collider other)
	{
		if(TriggerExit != null)
			TriggerExit.Invoke(this, other);
	}

	public event Action<Place, Collider> TriggerExit;


    public override string ToString()
    {
        return string.Format("Place: id={0}, type={1}", Id, Kind);
    }
}
