/*
 * Base for pooled scene objects: SetPlace attaches one under a Place and sets Block and Place
 * together. Dispose clears both, detaches it, and returns it and each not-yet-cached child Entity
 * to the subclass's instance cache.
 */
using System;
using UnityEngine;

public abstract class Entity : Cacheable
{
    public virtual bool IsDisposable
    {
        get
        {
            return true;
        }
    }

    protected abstract InstancesCache Cache { get; }

    public virtual BlockBase Block { get; private set; }

    public Place Place { get; private set; }

    public virtual void SetPlace(Place place)
    {
        if (place == null)
        {
            throw new ArgumentNullException("place");
        }

        // A disabled block is refused before any state changes, so Block and Place keep their old
        // values.
        if(!place.Block.Enabled)
        {
            throw new InvalidOperationException("Trying set entity to cached block! Block: " + place.Block + ", Entity: " + this);
        }

        Block = place.Block;
        Place = place;
        transform.parent = place.transform;
    }

    public virtual void SetPlace(Place place, Vector3 position)
    {
        SetPlace(place);
        transform.localPosition = position;
    }

    public virtual void Dispose()
    {
        if (!IsDisposable)
        {
            return;
        }

        // Children are disposed first, while still parented. The true argument includes inactive
        // children, and children already in the cache are skipped so none is put back twice.
        foreach (var entity in GetComponentsInChildren<Entity>(true))
        {
            if (entity == this)
            {
                continue;
            }
            if (!entity.IsDisposed())
            {
                entity.Dispose();
            }
        }

        Place = null;
        Block = null;
        transform.parent = null;

        if (Cache != null)
        {
            Cache.Put(this);
            // Put is expected to leave the entity disabled; this only logs when it does not.
            if (Enabled)
            {
                Debug.LogError("Cached entity still enabled!");
            }
        }
    }

    public static T GetEntity<T>(Collider entityCollider) where T: Entity
    {
        return NGUITools.FindInParents<T>(entityCollider.gameObject);
    }

    public bool IsDisposed()
    {
        return Cache.IsCached(this);
    }
}
