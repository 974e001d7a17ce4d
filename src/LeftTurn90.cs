/*
 * 90-degree left turn. It handles the player running into its outer wall by hurting them and
 * moving them onto the turn zone.
 */
using UnityEngine;

/// <summary>
/// Поворот налево на 90 градусов
/// </summary>
[AddComponentMenu("Scripts/RoadBuilding/LeftTurn90")]
public class LeftTurn90 : LShapedRoad
{
    public Place TurnZone;
    public Place WallZone;

    protected override void Awake()
    {
        // Subscribes before base.Awake runs, so the handler is in place as soon as the block is
        // set up.
        WallZone.TriggerEnter += WallZoneOnTriggerEnter;
        base.Awake();
    }

    void WallZoneOnTriggerEnter(Place place, Collider collider)
    {
        if (Player.Instance.IsPlayerBody(collider))
            DoHitWall();
    }

    void DoHitWall()
    {
        // Costs 10 health, sets HitRock as the death reason and moves the player onto TurnZone.
        // TurnZone is then turned to face local left. Debug.Break pauses play in the editor.
        Audio.PlayPainSound();
        Player.Instance.LastAttacker = Constants.ReasonOfDeath.HitRock;
        Player.Instance.HealthDecrease(10);
        Player.Instance.SetPlace(TurnZone);
        TurnZone.transform.localRotation = Quaternion.LookRotation(Vector3.left);
        print("Hit the wall");
        Debug.Break();
    }
}
