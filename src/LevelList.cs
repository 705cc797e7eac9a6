using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of levels to display in the level selection UI.
/// </summary>
public class LevelList : MonoBehaviour
{
    [System.Serializable]
    public class LevelInfo
    {
        public string Title;
        public string Filename;
        public Sprite Screenshot;
    }

    [SerializeField]
    private LevelInfo[] _levels;

    public IEnumerable<LevelInfo> Levels { get { return _levels; } }
}
