/*
 * Drives orc clips on the legacy Animation component. Awake fills the static clip-name arrays,
 * picks one attack clip with its hit time, and assigns layers. The state methods cross-fade clips,
 * and Idle and Walk return clip lengths for callers to wait on.
 */
using UnityEngine;

public class OrcModelConroller : EnemyModelController
{
    #region animations

    /// <summary>
    /// Static, so every orc reads the same arrays that InitOnce fills.
    /// </summary>
    private static string[] _attackAnimations;
    private static string[] _dieAnimations;
    private static string[] _idleAnimations;
    private static string[] _runAnimations;
    private static string[] _walkAnimations;

    #endregion

    private bool _isInitOnce;

    private void Awake()
    {
        if (!_isInitOnce)
        {
            InitOnce();
        }

        // Each case fixes the attack clip and sets AttackTime to the strike frame over the clip's
        // frame rate; for example, 18 frames at 30 fps gives 0.6 s.
        switch (NGUITools.RandomRange(0, 2))
        {
            case 0:
                AttackName = _attackAnimations[0];
                AttackTime = 18 / animation[AttackName].clip.frameRate;
                break;
            case 1:
                AttackName = _attackAnimations[1];
                AttackTime = 14 / animation[AttackName].clip.frameRate;
                break;
            case 2:
                AttackName = _attackAnimations[2];
                AttackTime = 11 / animation[AttackName].clip.frameRate;
                break;
        }

        // Higher layers take weight first, so die outweighs attack and attack outweighs run; idle
        // and walk stay on the default layer.
        foreach (var anim in _runAnimations)
        {
            animation[anim].layer = 1;
        }
        foreach (var anim in _attackAnimations)
        {
            animation[anim].layer = 2;
        }
        foreach (var anim in _dieAnimations)
        {
            animation[anim].layer = 3;
        }
    }

    public void Attack()
    {
        animation.CrossFade(AttackName);
    }

    public void Die()
    {
        animation.CrossFade(_dieAnimations.GetRandomItem());
    }

    private void InitOnce()
    {
        _attackAnimations = GetAnimations("Attack");
        _runAnimations = GetAnimations("Run");
        _dieAnimations = GetAnimations("Die");
        _idleAnimations = GetAnimations("Idle");
        _isInitOnce = true;
    }

    public override float Idle()
    {
        var anim = _idleAnimations.GetRandomItem();
        animation.CrossFade(anim);
        return animation[anim].length;
    }

    public override float Walk()
    {
        // Stopping every clip first clears run, attack or die on higher layers, which would
        // otherwise outweigh the walk.
        animation.Stop();
        animation.Play("Walk1");
        return animation["Walk1"].length;
    }

    public void Run()
    {
        animation.CrossFade(_runAnimations.GetRandomItem());
    }
}
