using UnityEngine;
using System.Linq;

/// <summary>
/// Base for enemy animation controllers. Attack timing is set by subclasses and read through
/// GetAttackTime.
/// </summary>
public abstract class EnemyModelController : MonoBehaviour
{
    public abstract float Walk();
    public abstract float Idle();
    
    protected float AttackTime;
    protected string AttackName;

    /// <summary>
    /// Case-insensitive prefix match, so "Fly" also matches any other clip whose name starts with
    /// "fly".
    /// </summary>
    protected string[] GetAnimations(string key)
    {
        return (from AnimationState state in animation 
                where state.name.StartsWith(key, System.StringComparison.InvariantCultureIgnoreCase) 
                select state.name).ToArray();
    }

    private void OnDisable()
    {
        animation.Stop();
    }

    public void Stop()
    {
        StopAllCoroutines();
        animation.Stop();
    }

    /// <summary>
    /// Returns the hit moment in seconds, not the full clip length.
    /// </summary>
    public float GetAttackTime()
    {
        return AttackTime;
    }
}
