/*
 * Listens to its boat's state changes and, 0.3 seconds after Sinking begins, spawns one flotsam
 * prefab picked at random, at this object's position and rotation at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns a random flotsam shortly after a boat starts sinking.
/// </summary>
public class SpawnRandomFloatsamWhenBoatDestroyed : MonoBehaviour
{
    [SerializeField]
    private Floater[] _floatsam;

    [SerializeField]
    private BoatState _boatState;

    private void Start()
    {
        _boatState.OnStateChanged.AddListener(HandleBoatStateChanged);
    }

    private void HandleBoatStateChanged(BoatState.BoatStates state)
    {
        if (state == BoatState.BoatStates.Sinking)
        {
            StartCoroutine(TimedFlotsam());
        }
    }

    IEnumerator TimedFlotsam()
    {
        yield return new WaitForSeconds(0.3f);

        // Range with int bounds excludes the upper bound, so the index runs from 0 to Length - 1.
        var flotsamToSpawn = _floatsam[Random.Range(0, _floatsam.Length)];
        Instantiate(flotsamToSpawn, transform.position, transform.rotation);
    }
}
