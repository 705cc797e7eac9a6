/*
 * Steers a sailing boat toward the escape point, with its local X axis as the bow, and pushes it
 * forward until it reaches a top speed. When the danger sensor reports a Smash collider, it
 * compares the target heading with the two headings perpendicular to the obstacle. It keeps the
 * target heading only if that heading is farther from the obstacle direction than both
 * perpendiculars; otherwise it turns to whichever perpendicular is nearer the current rotation.
 */
using UnityEngine;

public class BoatPathing : MonoBehaviour
{
    Rigidbody rb;

    Transform target;

    BoatState boatState;

    [SerializeField]
    DangerSensor sensor;

    [SerializeField]
    float force = 5, topspeed = 2;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        boatState = GetComponent<BoatState>();

        var escapePoint = SingletonBehaviour<EscapePoint>.Instance;

        if (escapePoint)
            target = escapePoint.transform;
    }

    void FixedUpdate()
    {
        if (boatState.currentBoatState != BoatState.BoatStates.Sail || !target)
            return;

        // The -90° yaw turns the rotation so that local X, not Z, points at the target.
        var targetRot = Quaternion.LookRotation(target.position - transform.position) *
            Quaternion.Euler(0, -90, 0);

        var newRot = targetRot;

        if (sensor.avoid != null)
        {
            var targetRight = Quaternion.LookRotation(sensor.avoid.transform.position - transform.position) *
                Quaternion.Euler(0, 0, 0);

            var targetLeft = Quaternion.LookRotation(sensor.avoid.transform.position - transform.position) *
                Quaternion.Euler(0, 180, 0);

            var towardObstacle = Quaternion.LookRotation(sensor.avoid.transform.position - transform.position) *
                Quaternion.Euler(0, -90, 0);

            // Cleared once read, so avoidance only acts while the sensor keeps reporting the
            // obstacle.
            sensor.reset();

            var targetAngle = Quaternion.Angle(towardObstacle, targetRot);
            var rightAngle = Quaternion.Angle(towardObstacle, targetRight);
            var leftAngle = Quaternion.Angle(towardObstacle, targetLeft);

            
            if (targetAngle > rightAngle && targetAngle > leftAngle)
            {
                newRot = targetRot;
            }
            else if (Quaternion.Angle(transform.rotation, targetRight) < Quaternion.Angle(transform.rotation, targetLeft))
            {
                newRot = targetRight;
            }
            else
            {
                newRot = targetLeft;
            }
        }

        // Turns at most 1.5 degrees per physics step.
        transform.rotation = Quaternion.RotateTowards(
            transform.rotation,
            newRot,
            1.5f);


        // Thrust is cut once the forward speed, along local X, reaches topspeed.
        if (transform.InverseTransformDirection(rb.velocity).x < topspeed)
        {
            rb.AddRelativeForce(new Vector3(force, 0, 0), ForceMode.Force);
        }
    }
}
