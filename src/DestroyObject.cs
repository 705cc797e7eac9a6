using UnityEngine;

/// <summary>
/// Destroys the specified object when HandleDestroy is called.
/// </summary>
public class DestroyObject : MonoBehaviour
{
    [SerializeField]
    private GameObject _objectToDestroy;

    /// <summary>
    /// Intended as an event target that destroys a separately assigned object.
    /// </summary>
    public void HandleDestroy()
    {
        Destroy(_objectToDestroy);
    }
}
