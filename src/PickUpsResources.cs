using System;

/// <summary>
/// Pickup prefabs of one group: the ones laid on the road (CommonResources.PickUps) or the ones
/// dropped by killed enemies (CommonResources.Loot).
/// </summary>
[Serializable]
public class PickUpsResources
{
    public AidKit FirstAid;
    public Ruby Ruby;
    public HandgunPickup Handgun;
    public HandgunBullets HandgunBullet;
    public ShotgunPickup Shotgun;
    public ShotgunBullets ShotgunBullet;
    public GrenadeLauncherRGP40Pickup GrenadeLauncherRGP40;
    public GrenadeLauncherBullets GrenadeLauncherBullets;
}
