using UnityEngine;
public class SmokeEvent : MonoBehaviour
{
    int flag;
    public SmokeEvent()
    {
    }
    public void end()
    {
        // Emission stops 120 fixed steps after this; the object is destroyed 300 steps later.
        flag = 420;
    }

    void FixedUpdate()
    {
        // Zero means end() has not been called.
        if (flag != 0)
        {
            flag--;
            if (flag == 300)
            {
                ParticleSystem p = GetComponent<ParticleSystem>();
                var e = p.emission;
                e.enabled = false;
            }
            else if (flag == 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
