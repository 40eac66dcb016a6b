/*
 * Finds an active T with FindObjectOfType on first access and caches it, logging a warning if none
 * exists. Awake destroys the whole GameObject of any copy that isn't the cached instance.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
                if (instance == null)
                    Debug.LogWarning("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
            }
            return instance;
        }
    }

    public virtual void Awake()
    {
        if (Instance != null && Instance!=this)
            DestroyImmediate(gameObject);
    }
}
