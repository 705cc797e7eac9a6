using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Creates the level selection UI for the specified list of levels.
/// </summary>
public class LevelScrollView : MonoBehaviour
{
    [SerializeField]
    private LevelList _levelList;

    [SerializeField]
    private Transform _levelDetailParent;

    [SerializeField]
    private LevelDetailView _levelDetailPrefab;

    /// <summary>
    /// Creates one detail view per listed level, in list order.
    /// </summary>
    private void Start()
    {
        foreach (var levelInfo in _levelList.Levels)
        {
            var levelDetailView = LevelDetailView.Create(_levelDetailPrefab, levelInfo);
            // Passing false keeps the prefab's local layout instead of keeping its world position
            // under the UI parent.
            levelDetailView.transform.SetParent(_levelDetailParent, false);
        }
    }
}
