/*
 * Chooses the shadow kind under a mobile host. In high quality, a player keeps the projector and
 * loses the plane. Otherwise, the projector is removed, and a player's plane hides while it jumps,
 * falls or swims and reappears after; other hosts keep the plane shown.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
    Projector _projector;
    Renderer _renderer;
    Mobility _host;
    
    void Awake()
    {
        _host = NGUITools.FindInParents<Mobility>(gameObject);
        _renderer = transform.FindChild("Plane").GetComponent<Renderer>();
        var player = _host as Player;
        if (Constants.HighQuality && player != null)
        {
            Destroy(_renderer.gameObject);
        }
        else
        {
            Destroy(transform.FindChild("Projector").gameObject);

            if (player != null)
            {
                player.JumpBegin += DisableShadow;
                player.JumpEnd += EnableShadow;
                player.Falling += DisableShadow;
                player.Falled += EnableShadow;
                player.Swimming += DisableShadow;
                player.Swimmed += EnableShadow;
            }
        }
    }

    void EnableShadow()
    {
        _renderer.enabled = true;
    }

    void DisableShadow()
    {
        _renderer.enabled = false;
    }
}
