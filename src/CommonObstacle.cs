using UnityEngine;

/// <summary>
/// Препятствие на дороге, о которое ударяется игрок
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/CommonObstacle")]
public class CommonObstacle : Obstacle
{
    /// <summary>
    /// Only the player's body raises Hit; other colliders pass through.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        var player = Player.Instance;
        if (player != null && player.IsPlayerBody(other))
            DoHit();
    }
}
