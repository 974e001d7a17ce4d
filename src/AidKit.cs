/*
 * Aid kit pickup type; BuildPickUp hands out one cached aid kit per request.
 */
using UnityEngine;

public class AidKit : PickUp
{
}
