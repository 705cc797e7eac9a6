/*
 * Persistent singleton that keeps the sea scene loaded beneath whatever is showing. On creation it
 * adds the sea scene if absent, and each switch loads the main menu or a level alone, then adds
 * the level support scene for levels and finally the sea scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Main scene controller - responsible for loading the sea scene
/// and managing the transition between the main menu and levels.
/// </summary>
public class SceneController : LazySingletonBehaviour<SceneController>
{
    private const string MainMenuSceneName = "MainMenu";
    private const string SeaSceneName = "SeaScene";
    private const string LevelSupportSceneName = "LevelSupportScene";

    public override void Awake()
    {
        base.Awake();
        
        // A scene that is not loaded comes back as the default Scene, so this avoids a second
        // copy.
        if (SceneManager.GetSceneByName(SeaSceneName) == default(Scene))
        {
            SceneManager.LoadScene(SeaSceneName, LoadSceneMode.Additive);
        }
    }

    public void LoadMainMenu()
    {
        LoadScene(MainMenuSceneName, false);
    }

    public void LoadLevel(string levelSceneName)
    {
        LoadScene(levelSceneName, true);
    }

    private void LoadScene(string sceneName, bool isLevel)
    {
        SceneManager.LoadScene(sceneName, LoadSceneMode.Single);

        if (isLevel)
            SceneManager.LoadScene(LevelSupportSceneName, LoadSceneMode.Additive);

        SceneManager.LoadScene(SeaSceneName, LoadSceneMode.Additive);
    }
}
