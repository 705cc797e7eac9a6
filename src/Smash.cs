using UnityEngine;

public class Smash : MonoBehaviour
{
    public enum SmashType
    {
        Ship,       // Smashed when it hits something
        Floatsam,   // Destroyed by collision with sailing ships
        Land,       // The land
        Bomb,       // Destroyed when it hits something
    }

    [SerializeField]
    SmashType _smashType;
    [SerializeField]
    BoatState boatState;
    [SerializeField]
    private int _health = 2;
    // The time of the physics step in which this ship was last touched while still sailing.
    private float _sailingContactTime = -1;
    public SmashType GetSmashType()
    {
        return _smashType;
    }

    /// <summary>
    /// Collisions count only between two objects that both carry Smash.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        Smash otherSmash = collision.gameObject.GetComponent<Smash>();

        if (!otherSmash)
            return;

        switch (_smashType)
        {
            case SmashType.Ship:
                // A ship starts sinking on any Smash contact, including land and debris.
                if (boatState.currentBoatState == BoatState.BoatStates.Sail)
                    _sailingContactTime = Time.time;
                boatState.currentBoatState = BoatState.BoatStates.Sinking;
                break;

            case SmashType.Bomb:
                Object.Destroy(gameObject);
                break;

            case SmashType.Floatsam:
                // Debris loses health only to a ship that was still sailing when this step began,
                // whichever of the two hears the contact first, so sinking wrecks do not wear it down.
                if (otherSmash._smashType == SmashType.Ship &&
                    (otherSmash.GetComponent<BoatState>().currentBoatState == BoatState.BoatStates.Sail ||
                     otherSmash._sailingContactTime == Time.time))
                {
                    _health -= 1;
                    if (_health <= 0)
                        Object.Destroy(gameObject);
                }
                break;
        }
    }
}
