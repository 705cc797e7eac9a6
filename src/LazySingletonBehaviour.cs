using UnityEngine;
/*
    Note: This is known as a "lazy singleton": it is created when requested without the developer explicitly instantiating it.
    
    Use this when the class implements Awake (override it and call base.Awake).
    Otherwise SingletonBehaviour can be used.
*/
public class LazySingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    public static T Instance
    {
        get
        {
            // Once any instance is destroyed, Instance returns null and never creates a new one,
            // which avoids spawning objects during shutdown.
            if (!_instance && !_destroyed)
            {
                // The object is named after the type to make it easy to find in the hierarchy.
                GameObject singleton = new GameObject(typeof(T) + " - Singleton");
                _instance = singleton.AddComponent<T>();
            }
            return _instance;
        }
    }

    private static bool _destroyed = false;

    public virtual void Awake()
    {
        // Survives scene loads, so a single controller spans the menu and the levels.
        DontDestroyOnLoad(gameObject);
    }

    public virtual void OnDestroy()
    {
        _destroyed = true;
    }
}
