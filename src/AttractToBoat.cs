/*
 * Each physics step, finds the nearest registered boat and, if it lies within the attraction
 * radius, accelerates this rigidbody toward it with a strength that falls off with the square of
 * the distance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Attracts the object towards the closest boat in the scene.
/// </summary>
public class AttractToBoat : MonoBehaviour
{
    [SerializeField]
    private float _attractionRadius;

    [SerializeField]
    private float _forceStrength;

    [SerializeField]
    private Rigidbody _rigidbody;

    private void FixedUpdate()
    {
        IEnumerable<BoatState> boats = BoatState.Boats;
        BoatState closestBoat = null;
        // Starting at float.MaxValue makes the first boat the closest; with no boats closestBoat
        // stays null and no force is applied.
        float closestDistance = float.MaxValue;

        Vector3 forceDirection = Vector3.zero;

        foreach (BoatState boat in boats)
        {
            Vector3 diff = boat.transform.position - transform.position;
            float diffMag = diff.magnitude;

            if (diffMag < closestDistance)
            {
                closestBoat = boat;
                closestDistance = diffMag;
                forceDirection = diff;
            }
        }

        // Quadratic falloff
        if (closestBoat && closestDistance < _attractionRadius)
        {
            // Example: strength 8 at distance 2 gives an acceleration of 8 / 4 = 2 along the unit
            // direction to the boat, whatever the mass.
            _rigidbody.AddForce(forceDirection.normalized * _forceStrength / (closestDistance * closestDistance), ForceMode.Acceleration);
        }
    }
}
