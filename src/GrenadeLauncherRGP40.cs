/*
 * Firearm with a visible magazine object. Awake builds one under the child named "Magazine" before
 * base Awake restores ammo. The public methods move it to a hand or to the player's block, swap in
 * a replacement, or seat the current one back on the holder.
 */
using UnityEngine;

public class GrenadeLauncherRGP40 : Firearms
{
    public int Capacity = 6;
    public float Range = 200;
    private Transform _magazineHolder;

    public GrenadeLauncherRGP40Magazine MagazineGO { get; private set; }

    protected override void Awake()
    {
        MagazineCapacity = Capacity;
        ActionRange = Range;
        Level = 4;
        Name = "GrenadeLauncherRGP40";

        _magazineHolder = transform.FindChildRecursively("Magazine");
        MagazineGO = GrenadeLauncherRGP40Magazine.BuildMagazine(_magazineHolder);

        base.Awake();
    }

    public void DetachMagazine(Transform hand)
    {
        MagazineGO.transform.parent = hand;
    }

    public void ThrowMagazine()
    {
        MagazineGO.transform.parent = Player.Instance.Block.transform;
    }

    public void SetNewMagazine(GrenadeLauncherRGP40Magazine magazine)
    {
        MagazineGO = magazine;
    }

    /// <summary>
    /// Resets the local pose so a magazine set through SetNewMagazine sits exactly at the holder's
    /// origin.
    /// </summary>
    public void AttachMagazine()
    {
        MagazineGO.transform.parent = _magazineHolder;
        MagazineGO.transform.localPosition = Vector3.zero;
        MagazineGO.transform.localRotation = Quaternion.identity;
    }
}
