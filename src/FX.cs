/*
 * Pool front for all effects: every FX subtype shares this one static cache. Build takes an
 * instance for a prefab and enables it, and Entity.Dispose returns it here through the Cache
 * override.
 */
using UnityEngine;

[AddComponentMenu("Scripts/FX/FX")]
public class FX : Entity
{
    private static readonly InstancesCache _cache = new InstancesCache("FX");

    public static T Build<T>(T prefab) where T: FX
    {
        var obj = _cache.Get<T>(prefab);
        obj.Enabled = true;
        return obj;
    }

    protected override InstancesCache Cache
    {
        get
        {
            return _cache;
        }
    }
    
    public FX()
    {
    }
}
