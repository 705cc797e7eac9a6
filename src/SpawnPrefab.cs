using UnityEngine;

/// <summary>
/// Simple behavior to spawn a prefab.
/// </summary>
public class SpawnPrefab : MonoBehaviour
{
    [SerializeField]
    private GameObject _prefabToSpawn;

    public void DoSpawnPrefab()
    {
        Instantiate(_prefabToSpawn);
    }
}
