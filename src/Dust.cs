/*
 * Thin wrapper passing emit, play and stop calls to this object's particle system.
 */
using UnityEngine;

public class Dust : MonoBehaviour
{
    public void Emit(int count)
    {
        particleSystem.Emit(count);
    }

    public void Play()
    {
        particleSystem.Play();
    }

    public void Stop()
    {
        particleSystem.Stop();
    }
}
