/*
 * Zombie enemy that may spawn with a helmet and with a hand weapon matching its attack clip. A
 * handgun headshot kills at once and flashes a label. A handgun body hit first only wounds it, and
 * any other weapon kills on the first hit.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class Zombie : Pedestrian
{
    public Transform HelmetHost;
    public Transform LeftWeaponHost;
    public Transform RightWeaponHost;
    public UILabel HeadShotLabel;
    /// <summary>
    /// Set by the first handgun body hit and cleared when the zombie idles again.
    /// </summary>
    bool _isWounded;
    /// <summary>
    /// Read by Die; Start and Idle reset it.
    /// </summary>
    public bool IsHeadShot;

    public Zombie()
    {
    }

    protected virtual void Awake()
    {
        MaxRunSpeed = 2f;
        MaxWalkSpeed = 1f;
        SightRange = 30f;
        base.Awake();
    }

    protected override void Start()
    {
        HeadShotLabel.gameObject.SetActive(false);
        IsHeadShot = false;
        // Half of zombies get a helmet, placed at zero pose on the helmet host.
        if (Random.value < 0.5f)
        {
            var helmet = (GameObject)Instantiate(CommonResources.Instance.Helmet);
            helmet.transform.parent = HelmetHost.transform;
            helmet.transform.localPosition = Vector3.zero;
            helmet.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        // A weapon goes only into the hand that the chosen attack clip uses, with an 80% chance;
        // the third attack clip gets none.
        if (Model.GetAttackName() == Model.LeftHandAttackName && Random.value < 0.8f)
        {
            var weapon = (GameObject)Instantiate(CommonResources.Instance.AllEnemyWeapons.GetRandomItem());
            weapon.transform.parent = LeftWeaponHost.transform;
            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        if (Model.GetAttackName() == Model.RightHandAttackName && Random.value < 0.8f)
        {
            var weapon = (GameObject)Instantiate(CommonResources.Instance.AllEnemyWeapons.GetRandomItem());
            weapon.transform.parent = RightWeaponHost.transform;
            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        base.Start();
    }

    ZombieModelController Model
    {
        get
        {
            return (ZombieModelController)model;
        }
    }

    public override void Idle()
    {
        _isWounded = false;
        IsHeadShot = false;
        base.Idle();
        StartCoroutine(IdleWalkCoroutine());
    }

    public override void Chase()
    {
        Model.Run();
        base.Chase();
    }

    public override void Attack()
    {
        Model.Attack();
        base.Attack();
    }

    public override void Die(Weapon weapon)
    {
        if (IsHeadShot && weapon is Handgun)
        {
            HeadShotLabel.gameObject.SetActive(true);
            // Tweens the label's alpha to 1 over 0.5 s regardless of time scale, then hides the
            // label.
            HOTween.To(HeadShotLabel, 0.5f, new TweenParms().Prop("alpha", 1)
                .OnComplete(() => HeadShotLabel.gameObject.SetActive(false)).UpdateType(UpdateType.TimeScaleIndependentUpdate));
            Model.Die();
            base.Die(weapon);
        }
        else if (!_isWounded && weapon is Handgun)
        {
            // First non-headshot handgun hit: the zombie plays a hit, bleeds, and lives.
            Model.Hit();
            _isWounded = true;
            SplashBlood();
        }
        else
        {
            // Any other weapon, or a second handgun body hit, kills.
            Model.Die();
            base.Die(weapon);
        }
    }
}
