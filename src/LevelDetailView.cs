/*
 * One level entry in the selection list: Create clones the prefab and injects its LevelInfo before
 * Start fills the title, screenshot and saved score, and LoadLevel hands the level's scene to the
 * SceneController singleton.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button and description for a level in the level selection UI.
/// </summary>
public class LevelDetailView : MonoBehaviour
{
    private LevelList.LevelInfo _levelInfo;

    [SerializeField]
    private Text _titleLabel;

    [SerializeField]
    private Image _screenshot;

    [SerializeField]
    private Text _scoreLabel;

    public static LevelDetailView Create(LevelDetailView prefab, LevelList.LevelInfo levelInfo)
    {
        LevelDetailView spawn = Instantiate(prefab);
        spawn._levelInfo = levelInfo;
        return spawn;
    }

    private void Start()
    {
        _titleLabel.text = _levelInfo.Title;
        _screenshot.sprite = _levelInfo.Screenshot;

        // The score key is the level's Filename; 0 if nothing is saved.
        _scoreLabel.text = PlayerPrefs.GetInt(_levelInfo.Filename, 0).ToString();
    }

    public void LoadLevel()
    {
        LazySingletonBehaviour<SceneController>.Instance.LoadLevel(_levelInfo.Filename);
    }
}
