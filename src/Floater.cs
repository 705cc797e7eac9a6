/*
 * Each physics step, snaps the object's local height to the wave surface under its local x/z,
 * tilts its up axis onto the wave normal and accelerates it along the normal's horizontal part, so
 * it slides down wave slopes.
 */
using UnityEngine;

/// <summary>
/// Gets the wave normal and makes the boat match it.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Floater : MonoBehaviour
{
    private WaterManager _waterManager;
    private Rigidbody _rigidbody;

    [SerializeField]
    private float _waveForce = 1.0f;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    private void Start()
    {
        _waterManager = SingletonBehaviour<WaterManager>.Instance;
    }

    private void FixedUpdate()
    {
        var localPos = transform.localPosition;
        var waveResult = _waterManager.GetWaveResult(new Vector2(localPos.x, localPos.z));

        localPos.y = waveResult.Height;
        transform.localPosition = localPos;

        var normal = waveResult.Normal;
        var rotation = Quaternion.FromToRotation(transform.up, normal);
        transform.localRotation = rotation * transform.localRotation;

        var gravityForce = normal;
        gravityForce.y = 0;
        // Example: normal (0.2, 0.98, 0) with wave force 1 gives acceleration (0.2, 0, 0).
        gravityForce *= _waveForce;

        _rigidbody.AddForce(gravityForce, ForceMode.Acceleration);
    }
}
