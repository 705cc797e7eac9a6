using UnityEngine;

public class EscapePoint : SingletonBehaviour<EscapePoint>
{
    /// <summary>
    /// Any sailing boat entering the trigger counts as escaped, which penalizes the player.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        BoatState boat = other.GetComponent<BoatState>();
        if (boat != null && boat.currentBoatState == BoatState.BoatStates.Sail)
        {
            boat.currentBoatState = BoatState.BoatStates.Completed;
        }
    }
}
