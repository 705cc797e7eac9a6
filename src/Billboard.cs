/*
 * Before each camera renders it, rotates the object to look along the line from that camera to it,
 * kept upright against world up.
 */
using UnityEngine;

/// <summary>
/// Billboards a sprite to face the camera.
/// </summary>
public class Billboard : MonoBehaviour
{
    private void OnWillRenderObject()
    {
        var faceCamera = transform.position - Camera.current.transform.position;
        var faceCameraRotation = Quaternion.LookRotation(faceCamera, Vector3.up);
        faceCameraRotation *= Quaternion.FromToRotation(faceCameraRotation * Vector3.up, Vector3.up);

        transform.localRotation = faceCameraRotation;
    }
}
