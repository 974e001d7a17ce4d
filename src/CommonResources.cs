using UnityEngine;

/// <summary>
/// Prefabs shared by every zone: weapons, pickups, loot and effects. The scene's one instance is
/// Instance.
/// </summary>
public class CommonResources : MonoBehaviour
{
    public Machete Machete;
    public Handgun Handgun;
    public Shotgun Shotgun;
    public GrenadeLauncherRGP40 GrenadeLauncherRGP40;
    public GrenadeLauncherRGP40Magazine GrenadeLauncherRGP40Magazine;

    /// <summary>
    /// Every weapon pickup, in the order the stores and Player.Init list them.
    /// </summary>
    public WeaponPickup[] AllWeapons;

    public PickUpsResources PickUps = new PickUpsResources();
    public PickUpsResources Loot = new PickUpsResources();

    public Blood Blood;
    public Debris Debris;
    public BladeTrail BladeTrail;
    public GameObject BulletTrail;
    public GameObject Explosion;
    public GameObject Torch;

    /// <summary>
    /// Zombie props: a helmet and the hand weapons picked at random.
    /// </summary>
    public GameObject Helmet;
    public GameObject[] AllEnemyWeapons;

    public static CommonResources Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
