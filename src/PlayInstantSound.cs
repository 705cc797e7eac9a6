/*
 * On start, plays one randomly chosen clip at the main camera's position; the int Range excludes
 * Length.
 */
using UnityEngine;

public class PlayInstantSound : MonoBehaviour
{
    [SerializeField]
    AudioClip[] sound;
    void Start()
    {
        int index = Random.Range(0, sound.Length); 
        AudioSource.PlayClipAtPoint(sound[index], Camera.main.transform.position);
    }

    void Update()
    {
        
    }
}
