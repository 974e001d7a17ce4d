/*
 * Base for moving entities: MoveUpdate advances the local position by Velocity each frame and
 * clamps it inside the place, while static block events decide which place the entity is in.
 * BlockBaseOnPlaceChanged accepts a new place for this entity only after three filters, then calls
 * SetPlace and the PlaceChanged hook. Trigger hits with an entity found in the collider's parents
 * are raised through the static Contact event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class Mobility : Entity
{
    #region Events
    #region Contact

    public static event Action<Mobility, Entity> Contact;

    #endregion
    #endregion

    private Place _lastBranch;
    /// <summary>
    /// Holds at most two places, because the handler dequeues before adding a third, so moving back
    /// and forth between two places is ignored.
    /// </summary>
    private readonly Queue<Place> _lastPlaces = new Queue<Place>(2);

    #region Properties

    #region Velocity

    public Vector3 Velocity { get; protected set; }

    #endregion

    #region IgnoredPlaces

    protected Place.Type[] IgnoredPlaces { get; private set; }

    #endregion

    #endregion

    protected void MoveUpdate()
    {
        if (Velocity == Vector3.zero) 
            return;
        // Example: with Place.Size.x of 10, x stays within -5 to 5; a Flying entity's y stays
        // between 1.5 and Size.y minus 0.5, and any other entity is pinned to y 0.
        Vector3 pos = Velocity * Time.deltaTime + transform.localPosition;
        pos.Set(
            Mathf.Clamp(pos.x, -(Place.Size.x/2 ), Place.Size.x/2),
            this is Flying ? 
            Mathf.Clamp(pos.y, 1.5f, Place.Size.y - 0.5f)
            : 0,
            pos.z);
        
        transform.localPosition = pos;
    }

    #region Unity Callbacks

    protected virtual void Awake(IEnumerable<Place.Type> ignoredPlaces = null)
    {
        // Copied into an array once so each place change checks a fixed list; null means no kind
        // is ignored.
        IgnoredPlaces = ignoredPlaces != null ? ignoredPlaces.ToArray() : null;
        BlockBase.Enter += BlockOnEnter;
        BlockBase.PlaceChanged += BlockBaseOnPlaceChanged;
    }

    protected virtual void OnDestroy()
    {
        BlockBase.Enter -= BlockOnEnter;
        BlockBase.PlaceChanged -= BlockBaseOnPlaceChanged;
    }

    #endregion

    private void BlockBaseOnPlaceChanged(BlockBase block, Place place, Mobility mobility)
    {
        if (mobility != this || _lastPlaces.Contains(place)) 
            return;
        // A branch place is skipped while the last branch taken is in the same block; BlockOnEnter
        // clears it on entering a block.
        if (place.Branch && _lastBranch != null && _lastBranch.Block == place.Block) 
            return;
        if (IgnoredPlaces != null && IgnoredPlaces.Contains(place.Kind)) 
            return;
        Place prevPlace = Place;
        SetPlace(place);
        PlaceChanged(block, place, prevPlace);
        if (_lastPlaces.Count == 2)
            _lastPlaces.Dequeue();
        _lastPlaces.Enqueue(place);
        if (place.Branch) _lastBranch = place;
    }

    protected Queue<Place> DebugLastPlaces
    {
        get { return _lastPlaces; }
    }

    protected virtual void PlaceChanged(BlockBase block, Place place, Place prevPlace)
    {
    }

    protected virtual void OnDrawGizmosSelected()
    {
        if (Place != null)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawLine(transform.position, Place.transform.TransformPoint(transform.localPosition + Velocity));
        }
    }

    protected virtual void BlockOnEnter(BlockBase block, Mobility mobility)
    {
        if (mobility != this)
            return;
        _lastBranch = null;
    }

    public override void Dispose()
    {
        Velocity = Vector3.zero;
        base.Dispose();
    }

    #region Trigger

    // ReSharper disable once UnusedMember.Local
    private void OnTriggerEnter(Collider other)
    {
        Entity entity = NGUITools.FindInParents<Entity>(other.gameObject);
        if (entity != null)
            DoContact(entity);
    }

    private void DoContact(Entity other)
    {
        if (Contact != null)
            Contact(this, other);
    }

    #endregion
}
