/*
 * Pooled crack decal set on a random place of a block, with a randomized projector cone, tilt, and
 * position along the place's depth.
 */
using UnityEngine;

[AddComponentMenu("Scripts/FX/Crack")]
public class Crack : FX
{
    Projector _projector;
    
    void Awake()
    {
        _projector = GetComponentInChildren<Projector>();
    }

    public void SetBlock(BlockBase block)
    {
        var place = block.Places.GetRandomItem();
        SetPlace(place);

        _projector.fieldOfView = Random.Range(30, 60);
        transform.localRotation = Quaternion.Euler(Random.Range(-20, 20), Random.Range(0, 359), Random.Range(-10, 10));
        transform.localPosition = new Vector3(0, 5, Random.Range(0, place.Size.z));
        if (!Enabled)
        {
            Enabled = true;
        }
        // The projector object is active only in high-quality mode.
        _projector.gameObject.SetActive(Constants.HighQuality);
    }
}
