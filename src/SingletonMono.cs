/*
 * Lazily creates a single T on a new GameObject named after T that survives scene loads, and
 * returns it from Instance. RemoveInstance drops the reference, so the next access builds a fresh
 * object.
 */
using UnityEngine;
public class SingletonMono<T> : MonoEnhanced where T : MonoEnhanced
{
    private static T _instance;
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                GameObject.DontDestroyOnLoad(go);
                _instance = go.AddComponent<T>();
            }

            return _instance;
        }
    }

    public virtual void RemoveInstance()
    {
        _instance = default(T);
    }
}
