/*
 * Offers two lazy singletons: MonoSingleton<T> finds or creates a component, and Singleton<T>
 * creates a plain object with new.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    // The component already in the scene, or else a new GameObject named after T that outlives scene loads.
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    // Only objects created here are kept across scene loads. Components already
                    // placed in a scene are not marked by this class.
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Claims the slot only when it is empty, so a second component of the same type leaves
    /// Instance on the first.
    /// </summary>
    public virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
        }
    }

    protected virtual void OnDestroy()
    {
        // Only the registered instance clears the slot. The next Instance access then finds or
        // creates a new one.
        if (_instance == this)
        {
            _instance = null;
        }
    }
}

public class Singleton<T> where T : class, new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }
}
