using UnityEngine;

/// <summary>
/// Invisible scene controller for use in the level organization scene.
/// 
/// Used to ensure only a single instance of the SceneController exists.
/// </summary>
public class RequestSceneController : MonoBehaviour
{
    /// <summary>
    /// Touching Instance forces the scene controller into existence when this scene loads.
    /// </summary>
    private void Awake()
    {
        var sc = LazySingletonBehaviour<SceneController>.Instance;
    }
}
