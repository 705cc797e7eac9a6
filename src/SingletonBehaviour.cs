using UnityEngine;

/// <summary>
/// Base class implementing basic singleton behavior.
/// 
/// If your class implements Awake, DO NOT USE THIS! Use LazySingletonBehaviour.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour
    where T : MonoBehaviour
{
    private static SingletonBehaviour<T> s_instance;

    public virtual void Awake()
    {
        // The last instance to wake becomes the singleton.
        s_instance = this;
    }

    public virtual void OnDestroy()
    {
        // Clears the reference only when this is the current instance, so a replacement is not
        // lost.
        if (s_instance == this)
            s_instance = null;
    }

    public static T Instance { get { return s_instance as T; } }
}
