using UnityEngine;

/// <summary>
/// Plays a sound when the boat notifies of a destroyed state.
/// </summary>
public class BoatDeathSound : MonoBehaviour
{
    [SerializeField]
    private AudioClip noise;

    [SerializeField]
    private BoatState.BoatStates stateToPlaySound = BoatState.BoatStates.Sinking;

    /// <summary>
    /// Intended as a listener for the boat's state-changed event; it plays only for the configured
    /// state.
    /// </summary>
    public void HandleBoatStateChanged(BoatState.BoatStates state)
    {
        if (state == stateToPlaySound)
            AudioSource.PlayClipAtPoint(noise, Camera.main.transform.position);
    }
}
