using UnityEngine;

// Passes the trigger events of its object (units, the build preview, a thrown weapon) on to the game
public class Collisions : MonoBehaviour
{
    private TalbeVan talbeVan;

    void Awake()
    {
        talbeVan = FindObjectOfType<TalbeVan>();
    }

    void OnTriggerEnter(Collider other)
    {
        talbeVan.OnAllTriggerEnter(other);
    }

    void OnTriggerExit(Collider other)
    {
        talbeVan.OnAllTriggerExit(other);
    }
}
