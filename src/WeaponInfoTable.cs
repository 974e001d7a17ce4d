using System;
using UnityEngine;

/// <summary>
/// The table that a new weapon opens. It holds one child per weapon, named after Weapon.Name;
/// Init shows the current weapon's one. A tap on the table closes it through Closed.
/// </summary>
public class WeaponInfoTable : MonoBehaviour
{
    public event Action<WeaponInfoTable> Closed;

    public void Init()
    {
        var player = Player.Instance;
        foreach (var weapon in player.Weapons)
        {
            var info = transform.FindChild(weapon.Name);
            if (info != null)
            {
                info.gameObject.SetActive(weapon == player.Weapon);
            }
        }
    }

    /// <summary>
    /// Sent by NGUI when the table is tapped.
    /// </summary>
    private void OnClick()
    {
        Audio.PlayButtonClick();
        if (Closed != null)
            Closed(this);
    }
}
