/*
 * Drives zombie animation at half speed. Awake fills static clip-name arrays, picks an attack clip
 * and its hit time, slows every listed clip, and stacks the clips on layers. Attack indexes 0 and
 * 1 are the right-hand and left-hand attacks that Zombie uses to place a weapon.
 */
using UnityEngine;

public class ZombieModelController : EnemyModelController
{
    /// <summary>
    /// Static arrays shared by all zombies; the index order from GetAnimations decides which attack
    /// counts as left or right.
    /// </summary>
    static string[] AttackAnimations;
    static string[] IdleAnimations;
    static string[] DieAnimations;
    static string[] RunAnimations;
    static string[] HitAnimations;

    bool _isInitOnce;

    public string LeftHandAttackName
    {
        get
        {
            return AttackAnimations[1];
        }
    }

    public string RightHandAttackName
    {
        get
        {
            return AttackAnimations[0];
        }
    }

    void InitOnce()
    {
        AttackAnimations = GetAnimations("Attack");
        RunAnimations = GetAnimations("Run");
        DieAnimations = GetAnimations("Die");
        IdleAnimations = GetAnimations("Idle");
        HitAnimations = GetAnimations("Hit");
        _isInitOnce = true;
    }

    void Awake()
    {
        if (!_isInitOnce)
        {
            InitOnce();
        }

        // At 30 fps, 7 frames gives about 0.23 s to the hit at full speed. The attack clips play at
        // half speed below, so the time is divided by that speed there.
        switch (NGUITools.RandomRange(0, 2))
        {
            case 0:
                AttackName = AttackAnimations[0];
                AttackTime = 7/animation[AttackName].clip.frameRate;
                break;
            case 1:
                AttackName = AttackAnimations[1];
                AttackTime = 7 / animation[AttackName].clip.frameRate;
                break;
            case 2:
                AttackName = AttackAnimations[2];
                AttackTime = 5 / animation[AttackName].clip.frameRate;
                break;
        }

        // Walk stays on the default layer, with idle on 1, run on 2, attack on 3, and hit and die
        // on 4, so a hit or death outweighs everything else.
        animation["Walk"].speed = 0.5f;
        foreach (var anim in IdleAnimations)
        {
            animation[anim].layer = 1;
            animation[anim].speed = 0.5f;
        }
        foreach (var anim in RunAnimations)
        {
            animation[anim].layer = 2;
            animation[anim].speed = 0.5f;
        }
        foreach (var anim in AttackAnimations)
        {
            animation[anim].layer = 3;
            animation[anim].speed = 0.5f;
        }
        // Must follow the attack loop so the clip speed is already 0.5; 7 frames at 30 fps becomes
        // about 0.47 s.
        AttackTime /= animation[AttackName].speed;
        foreach (var anim in HitAnimations)
        {
            animation[anim].layer = 4;
            animation[anim].speed = 0.5f;
        }
        foreach (var anim in DieAnimations)
        {
            animation[anim].layer = 4;
            animation[anim].speed = 0.5f;
        }
    }

    public override float Idle()
    {
        var anim = IdleAnimations.GetRandomItem();
        // Play rather than CrossFade switches idle clips without a blend.
        animation.Play(anim);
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
        animation.CrossFade(RunAnimations.GetRandomItem());
    }

    public void Attack()
    {
        animation.CrossFade(AttackName);
    }

    /// <summary>
    /// Zombie compares this with the hand attack names to choose a weapon host.
    /// </summary>
    public string GetAttackName()
    {
        return AttackName;
    }

    public void Hit()
    {
        animation.CrossFade(HitAnimations.GetRandomItem());
    }

    public void Die()
    {
        animation.CrossFade(DieAnimations.GetRandomItem());
    }
}
