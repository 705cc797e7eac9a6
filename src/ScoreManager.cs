/*
 * Counts boats registered, destroyed (sunk) and completed (escaped), plus waves raised, and
 * republishes each change through UnityEvents. Boats call AddBoat as they start and ScoreBoat or
 * PenalizeBoat when they leave Sail. After each of those, the game ends once destroyed plus
 * completed equals the registered count, firing OnEndGame with destroyed, completed and wave
 * totals.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Keeps track of the game state, including whether the game has ended and how many boats have been completed or destroyed.
/// </summary>
public class ScoreManager : SingletonBehaviour<ScoreManager>
{

    [System.Serializable]
    public class DestroyedBoatsChangedEvent : UnityEvent<int>
    {
    }
    
    [System.Serializable]
    public class CompletedBoatsChangedEvent : UnityEvent<int>
    {
    }

    [System.Serializable]
    public class NumWavesChangedEvent : UnityEvent<int>
    {
    }

    [System.Serializable]
    public class EndGameEvent : UnityEvent<int, int, int>
    {
    }

    private int _numBoats;
    private int _completedBoats;
    private int _destroyedBoats;
    private int _numWaves;

    public DestroyedBoatsChangedEvent OnDestroyedBoatsChanged = new DestroyedBoatsChangedEvent();
    public CompletedBoatsChangedEvent OnCompletedBoatsChanged = new CompletedBoatsChangedEvent();
    public NumWavesChangedEvent OnNumWavesChanged = new NumWavesChangedEvent();
    public EndGameEvent OnEndGame = new EndGameEvent();

    public bool GameEnded { get; private set; }

    public int NumBoats { get { return _numBoats; } }
    public int CompletedBoats { get { return _completedBoats; } }
    public int DestroyedBoats { get { return _destroyedBoats; } }
    public int NumWaves { get { return _numWaves; } }

    private void WaveGenerated()
    {
        // Pre-increment so listeners receive the new count; the boat counters work the same way.
        OnNumWavesChanged.Invoke(++_numWaves);
    }

    private void Start()
    {
        // Subscribed in Start so that WaterManager's Awake has already registered its instance.
        SingletonBehaviour<WaterManager>.Instance.OnWave.AddListener(WaveGenerated);
    }

    public void AddBoat()
    {
        _numBoats++;
    }

    public void CheckEndState()
    {
        // Example: 3 boats, 2 sunk and 1 escaped gives 2 + 1 == 3, so OnEndGame gets (2, 1,
        // waves).
        if (_completedBoats + _destroyedBoats == _numBoats)
        {
            GameEnded = true;
            OnEndGame.Invoke(_destroyedBoats, _completedBoats, _numWaves);
        }
    }

    public void ScoreBoat(BoatState boat)
    {
        OnDestroyedBoatsChanged.Invoke(++_destroyedBoats);
        CheckEndState();
    }

    public void PenalizeBoat(BoatState boat)
    {
        OnCompletedBoatsChanged.Invoke(++_completedBoats);
        CheckEndState();
    }
}
