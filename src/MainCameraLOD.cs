/*
 * Sets per-layer cull distances on the attached camera, so objects on four named layers stop
 * rendering beyond fixed ranges.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MainCameraLOD : MonoBehaviour
{
    private void Awake()
    {
        float[] distances = new float[32];

        distances[LayerMask.NameToLayer("Pickups")] = 75;
        // Chained assignment gives both decor layers 50; unset layers stay 0, which uses the far
        // clip plane.
        distances[LayerMask.NameToLayer("DaylightDecor")] = 
        distances[LayerMask.NameToLayer("CavelightDecor")] = 50;
        distances[LayerMask.NameToLayer("DynamicLight")] = 75;

        camera.layerCullDistances = distances;
    }
}
