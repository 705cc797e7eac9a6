/*
 * Tracks each boat's state, keeps a static registry of live boats (added in Awake, removed in
 * OnDestroy) and drives the side effects of state changes. Leaving Sail for Sinking scores the
 * boat and spawns red particles that follow it; leaving Sail for Completed penalizes it and
 * destroys the boat; each real change is then broadcast through OnStateChanged. While sinking,
 * FixedUpdate lowers the boat mesh and counts down to Sank, when the boat and, one second later,
 * its particles are destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// States and logic encapsulating boat behavior.
/// </summary>
public class BoatState : MonoBehaviour
{
    private static readonly List<BoatState> s_boats = new List<BoatState>();

    [System.Serializable]
    public class StateChangedEvent : UnityEvent<BoatStates>
    {

    }

    public enum BoatStates
    {
        Sail,       // Initial state - navigating open waters
        Sinking,    // Sinking after being hit
        Sank,       // Sunken state
        Completed   // Reached the escape point
    }

    public static IEnumerable<BoatState> Boats { get { return s_boats; } }

    private ScoreManager _scoreManager;

    [SerializeField]
    private int _scoreValue;

    [SerializeField]
    private int _missPenalty;
    [SerializeField]
    private GameObject _boatPoly;
    [SerializeField]
    private GameObject redParticles;
    private GameObject currentRedParticles;
    /// <summary>
    /// Defaults to Sail, the enum's first value, so new boats start sailing.
    /// </summary>
    private BoatStates _currentBoatState;

    public BoatStates currentBoatState
    {
        get { return _currentBoatState; }
        set
        {
            // Assigning the current state again does nothing, so side effects and the event fire
            // once per change.
            if (_currentBoatState == value)
                return;

            var oldState = _currentBoatState;
            _currentBoatState = value;

            if (oldState == BoatStates.Sail && value == BoatStates.Sinking)
            {
                if (_scoreManager != null)
                    _scoreManager.ScoreBoat(this);
                currentRedParticles = Instantiate(redParticles);
                currentRedParticles.transform.position = transform.position;
            }
            else if (oldState == BoatStates.Sail && value == BoatStates.Completed)
            {
                if (_scoreManager != null)
                    _scoreManager.PenalizeBoat(this);
                Destroy(gameObject);
            }

            OnStateChanged.Invoke(_currentBoatState);
        }
    }

    private int _sinkTimer = 100;

    public int ScoreValue { get { return _scoreValue;}}
    public int MissPenalty { get { return _missPenalty; } }

    public StateChangedEvent OnStateChanged = new StateChangedEvent();

    private void Awake()
    {
        s_boats.Add(this);
    }

    private void Start()
    {
        _scoreManager = SingletonBehaviour<ScoreManager>.Instance;
        if (_scoreManager != null)
        {
            _scoreManager.AddBoat();
        }
    }

    private void FixedUpdate()
    {
        if (currentBoatState == BoatStates.Sinking)
        {
            _sinkTimer--;
            // 0.06 units per physics step; the 100-step timer sinks the mesh 6 units in total.
            _boatPoly.transform.position = new Vector3(_boatPoly.transform.position.x, (_boatPoly.transform.position.y) - 0.06f, _boatPoly.transform.position.z);
            currentRedParticles.transform.position = transform.position;
        }

        if (_sinkTimer <= 0)
        {
            // Sank follows Sinking, so the setter neither scores nor penalizes again.
            currentBoatState = BoatStates.Sank;
            Destroy(currentRedParticles, 1f);
            Destroy(gameObject);
        }

    }

    private void OnDestroy()
    {
        s_boats.Remove(this);
    }
}
