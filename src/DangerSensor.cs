/*
 * Trigger sensor that remembers a collider carrying Smash while overlapping it, until a reader
 * calls reset.
 */
using UnityEngine;

public class DangerSensor : MonoBehaviour
{
    public Collider avoid
    {
        get; private set;
    }

    void OnTriggerStay(Collider other)
    {
        if (other.GetComponent<Smash>())
        {
            avoid = other;
        }
    }

    public void reset()
    {
        avoid = null;
    }
}
