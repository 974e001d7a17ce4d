/*
 * Sets up a bat's animation clips. On Awake it collects clip names by prefix, picks one attack
 * clip together with its hit time, and puts the fly, attack and die clips on rising layers so
 * later ones override earlier ones. The public methods then start idle, sitting, flying, attack or
 * death playback on the Animation component.
 */
using UnityEngine;

public class BatModelController : EnemyModelController
{
    private bool _isInitOnce;

    private const string FlyName = "Fly";
    
    private static string[] _attackAnimations;
    private static string[] _idleAnimations;
    private static string[] _dieAnimations;
    private static string[] _flyAnimations;

    /// <summary>
    /// The name arrays are static and filled from this instance's Animation component, matching by
    /// name prefix without regard to case.
    /// </summary>
    private void InitOnce()
    {
        _attackAnimations = GetAnimations("Attack");
        _flyAnimations = GetAnimations(FlyName);
        _dieAnimations = GetAnimations("Die");

        _isInitOnce = true;
    }

    private void Awake()
    {
        if (!_isInitOnce)
        {
            InitOnce();
        }

		// The attack clip is chosen once per instance, and each case pairs a clip index with its
		// own frame count. AttackTime is that frame count divided by the clip's frame rate, so at
		// 30 fps 5 frames give about 0.167 seconds, later read through GetAttackTime.
		switch (NGUITools.RandomRange(0, 3))
		{
			case 0:
				{
					AttackName = _attackAnimations[0];
					AttackTime = 5f / animation[AttackName].clip.frameRate;
					break;
				}
			case 1:
				{
					AttackName = _attackAnimations[1];
					AttackTime = 11f / animation[AttackName].clip.frameRate;
					break;
				}
			case 2:
				{
					AttackName = _attackAnimations[2];
					AttackTime = 8f / animation[AttackName].clip.frameRate;
					break;
				}
			case 3:
				{
					AttackName = _attackAnimations[3];
					AttackTime = 4f / animation[AttackName].clip.frameRate;
					break;
				}
		}

		// In the legacy Animation system a higher layer takes priority, so a death clip on layer 3
		// overrides attacks on 2 and flying on 1.
		foreach (string a in _flyAnimations)
        {
            animation[a].layer = 1;
        }

        animation["Idle2Fly"].layer = 1;

        foreach (string a in _attackAnimations)
        {
            animation[a].layer = 2;
        }

        foreach (string a in _dieAnimations)
        {
            animation[a].layer = 3;
        }
    }

    public override float Idle()
    {
        animation.Stop();
        animation.Play("Idle");

        return animation["Idle"].length;
    }
    
    public float IdleSit()
    {
        animation.Stop();
        animation.Play("IdleSit");

        return animation["IdleSit"].length;
    }

    public void Fly()
    {
        animation.Play("Idle2Fly");
        // PlayQueued starts the randomly chosen fly clip only after Idle2Fly has finished.
        animation.PlayQueued(_flyAnimations.GetRandomItem());
    }

    public void Attack()
    {
        animation.CrossFade(AttackName);
    }

    public void Die()
    {
        animation.Stop();
        animation.CrossFade(_dieAnimations.GetRandomItem());
    }

    public override float Walk()
    {
        return 0f;
    }
}
