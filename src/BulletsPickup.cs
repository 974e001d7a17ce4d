/*
 * Abstract base for ammunition pickup types, adding no members to PickUp.
 */
using UnityEngine;

public abstract class BulletsPickup : PickUp
{
    
}
