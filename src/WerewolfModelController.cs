/*
 * Drives werewolf clips. Awake fills the static clip-name arrays, picks an attack clip with its
 * hit time, and assigns layers. The chosen clip also fixes a two- or four-legged stance, which
 * later picks the run clip and the death clip set.
 */
using UnityEngine;

public class WerewolfModelController : EnemyModelController
{
    #region Animations

    private static string[] _attackAnimations;
    private static string[] _dieAnimations;
    private static string[] _idleAnimations;
    private static string[] _runAnimations;

    #endregion

    /// <summary>
    /// Die picks from these fixed names, so the Animation component must hold these clips.
    /// </summary>
    private static string[] _fourLegsDie = new[] {"Die2", "Die3"};
    private static string[] _twoLegsDie = new[] {"Die1", "Die4"};

    private bool _isInitOnce;
    private bool _isFourLegMode;

    private void Awake()
    {
        if (!_isInitOnce)
        {
            InitOnce();
        }

        // Sets the hit time to the strike frame over the clip rate, where 8 frames at 30 fps is
        // about 0.27 s. Only the third clip switches to four legs.
        switch (NGUITools.RandomRange(0, 2))
        {
            case 0:
                AttackName = _attackAnimations[0];
                AttackTime = 8/animation[AttackName].clip.frameRate;
                _isFourLegMode = false;
                break;
            case 1:
                AttackName = _attackAnimations[1];
                AttackTime = 8/animation[AttackName].clip.frameRate;
                _isFourLegMode = false;
                break;
            case 2:
                AttackName = _attackAnimations[2];
                AttackTime = 15/animation[AttackName].clip.frameRate;
                _isFourLegMode = true;
                break;
        }

        // Higher layers take weight first: die over attack over run.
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
        // Writes the chosen clip name to the console on each attack.
        print(AttackName);
    }

    public void Die()
    {
        if (_isFourLegMode)
        {
            animation.CrossFade(_fourLegsDie.GetRandomItem());
        }
        else
        {
            animation.CrossFade(_twoLegsDie.GetRandomItem());
        }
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
        animation.Stop();
        animation.Play("Walk");
        return animation["Walk"].length;
    }

    public void Run()
    {
        // Run1 plays on four legs and Run2 on two, following the stance set in Awake.
        animation.CrossFade(_isFourLegMode ? "Run1" : "Run2");
    }
}
