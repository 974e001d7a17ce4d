/*
 * Base for enemies, built as a small state machine. Idle, Chase and Attack each set State and
 * start the subclass's coroutine for that state, while Die stops all coroutines. Update keeps
 * moving the enemy in every state but Die. Awake finds the child trigger colliders and hooks the
 * attack-range trigger, so a chasing enemy attacks when the player enters it. Instances come from
 * a shared "Enemies" cache through BuildEnemy, which enables them and gives each a running id.
 * Each enemy listens to the static Player.Died event from Start until OnDestroy, and raises the
 * static Attacked and Died events through DoAttacked and DoDied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;

public abstract class Enemy : Mobility, IExplodable, IHittable
{
    public Pieces Pieces;
    public List<AudioClip> AttackSound;
    public List<AudioClip> DieSound;

    protected static readonly Vector3 TargetTriggerScale = Vector3.one * 3f;
    /// <summary>
    /// A static field of the base class, so one cache is shared by every Enemy subclass. The Cache
    /// override hands it to the base type.
    /// </summary>
    protected static readonly InstancesCache _cache = new InstancesCache("Enemies");
    
    protected override InstancesCache Cache
    {
        get {  return _cache; }
    }

    public enum States
    {
        Idle,
        Chase,
        Attack,
        Die
    }

    protected Collider TargetTrigger;
    protected Collider HeadTargetTrigger;
    protected Collider AttackRangeTrigger;

    /// <summary>
    /// A static counter shared by all enemies, copied into Id on each build. The first three builds
    /// get 0, 1 and 2, and an instance taken from the cache again gets a fresh id.
    /// </summary>
    private static int _id;
    protected int Id;

    protected override void Awake(IEnumerable<Place.Type> ignoredPlaces = null)
    {
        base.Awake(ignoredPlaces);

        // The lookups are used directly, so each enemy prefab needs children named "AttackRange",
        // "TargetTrigger" and "HeadTargetTrigger", and AttackRange needs a TriggerDispatcher.
        AttackRangeTrigger = transform.FindChildRecursively("AttackRange").GetComponent<Collider>();
        AttackRangeTrigger.GetComponent<TriggerDispatcher>().TriggerEnter += OnAttackRangeEnter;
        TargetTrigger = transform.FindChildRecursively("TargetTrigger").GetComponent<Collider>();
        HeadTargetTrigger = transform.FindChildRecursively("HeadTargetTrigger").GetComponent<Collider>();
    }

    protected virtual void Update()
    {
        if (State == States.Chase || State == States.Attack || State == States.Idle)
        {
            MoveUpdate();
        }
    }

    private float _maxRunSpeed;
    /// <summary>
    /// The stored speed is multiplied by the speed option on every read. A subclass that sets 8
    /// reads back 12 when the modifier is 1.5.
    /// </summary>
    public float MaxRunSpeed
    {
        get { return _maxRunSpeed * OptionsStorage.EnemySpeedModifier; }
        protected set { _maxRunSpeed = value; }
    }

    public float MaxWalkSpeed { get; protected set; }

    public float SightRange
    {
        get;
        protected set;
    }

    protected abstract IEnumerator ChaseCoroutine();
    protected abstract IEnumerator IdleCoroutine();
    protected abstract IEnumerator AttackCoroutine();

    protected override void OnDestroy()
    {
        global::Player.Died -= PlayerOnDied;

        base.OnDestroy();
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void Start()
    {
        // The subscription is added in Start and removed in OnDestroy, not in OnEnable or
        // OnDisable, so the handler also runs for disabled instances.
        global::Player.Died += PlayerOnDied;
    }

    protected Player Player
    {
        get { return global::Player.Instance; }
    }

    public static bool IsTargetTrigger(Collider collider)
    {
        return collider.CompareTag(Constants.Tags.TargetTrigger);
    }

    public static bool IsHeadTargetTrigger(Collider collider)
    {
        return collider.CompareTag(Constants.Tags.HeadTargetTrigger);
    }

	public virtual void Attack()
    {
        State = States.Attack;
		StartCoroutine(AttackCoroutine());
    }

    public virtual void StopEnemy()
    {
        Velocity = Vector3.zero;
    }

	public virtual void Idle()
	{
		TargetTrigger.gameObject.SetActive(true);
		State = States.Idle;
		Velocity = Vector3.zero;
		StartCoroutine(IdleCoroutine());
	}

	public virtual void Chase()
	{
		State = States.Chase;
		StartCoroutine(ChaseCoroutine());
	}

    public States State { get; protected set; }

    private void OnAttackRangeEnter(Collider col)
    {
        // Only a chasing enemy starts an attack. Entering the range while idle, attacking or dead
        // does nothing, and colliders with no Player entity are ignored.
        if (State == States.Chase)
        {
            var player = Entity.GetEntity<Player>(col);

            if (player != null)
            {
                Attack();
            }
        }
    }

    protected virtual void PlayerOnDied()
    {
        // Disabled pooled instances and dead enemies ignore the player's death.
        if (Enabled && State != States.Die)
        {
            Idle();
        }
    }

    public static T BuildEnemy<T>(LevelResources level) where T : Enemy
    {
        // OfType<T> also keeps subclasses of T, so the random pick may be any prefab derived from
        // T.
        return BuildEnemy(level.Enemies.OfType<T>().GetRandomItem());
    }

    public static T BuildEnemy<T>(T enemyPrefab) where T : Enemy    
    {
        var enemy = _cache.Get<T>(enemyPrefab);
        enemy.Enabled = true;
        ((Enemy)enemy).Id = _id++;
        return enemy;
    }

    public virtual void Die(Weapon weapon)
    {
        // A second call returns at once, so the death sound plays only once.
        if (State == States.Die)
        {
            return;
        }

        // Stopping coroutines before the state changes ends the running state coroutine, so it
        // cannot move the enemy out of Die afterwards.
        StopAllCoroutines();
        State = States.Die;

        if (DieSound.Count > 0)
        {
            // The volume is read from the options right before playing, so a changed setting
            // applies to the next death.
            audio.volume = OptionsStorage.SoundVolume;
            audio.PlayOneShot(DieSound.GetRandomItem());
        }
    }

    public static event Action<Enemy> Attacked;

    protected void DoAttacked()
    {
        if (Attacked != null)
        {
            Attacked(this);
        }
    }

    public static event Action<Enemy> Died;

    protected void DoDied()
    {
        if (Died != null)
        {
            Died(this);
        }
    }

    public override string ToString()
    {
        return string.Format("(Enemy: name {0}, id {1})", name, Id);
    }

    public virtual void Explode(float power, Vector3 pointOfEntrance, float radius)
    {
        // Without a Pieces prefab the call does nothing: no solids change and the enemy is not
        // disposed.
        if (Pieces != null)
        {
            Block.SetPhysicalSolids(true);

            if (Block.Next != null)
            {
                Block.Next.SetPhysicalSolids(true);
            }

            if (Block.Prev != null)
            {
                Block.Prev.SetPhysicalSolids(true);
            }

            Pieces pieces = FX.Build(Pieces);
            pieces.SetEnemy(this);
            pieces.Go(200f, pointOfEntrance, radius);
            Dispose();
        }
    }

    /// <summary>
    /// The base version only returns the enemy so calls can be chained; Flying overrides it to
    /// place the enemy on a spawn spot.
    /// </summary>
    public virtual Enemy SetBlock(BlockBase block)
    {
        return this;
    }
}
