/*
 * Winds down a particle effect after end() is called: emission stops 120 fixed steps later, and
 * the object is destroyed 300 steps after that.
 */
using UnityEngine;
public class SmokeEvent : MonoBehaviour
{
    int stepsLeft;
    public SmokeEvent()
    {
    }
    public void end()
    {
        stepsLeft = 420;
    }

    void FixedUpdate()
    {
        // Zero means end() has not been called yet, so the effect runs unchanged.
        if (stepsLeft != 0)
        {
            stepsLeft--;
            if (stepsLeft == 300)
            {
                ParticleSystem p = GetComponent<ParticleSystem>();
                var e = p.emission;
                e.enabled = false;
            }
            else if (stepsLeft == 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
