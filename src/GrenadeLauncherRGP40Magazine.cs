/*
 * Builds a magazine from the shared prefab and seats it at the parent's origin with no rotation; a
 * null parent leaves it at the scene root.
 */
using UnityEngine;

public class GrenadeLauncherRGP40Magazine : FX
{
    public static GrenadeLauncherRGP40Magazine BuildMagazine(Transform parent = null)
    {
        var magazine = Build<GrenadeLauncherRGP40Magazine>(CommonResources.Instance.GrenadeLauncherRGP40Magazine);
        magazine.transform.parent = parent;
        magazine.transform.localPosition = Vector3.zero;
        magazine.transform.localRotation = Quaternion.identity;
        return magazine;
    }
}
