/*
 * Lazy singleton base for MonoBehaviours. Instance returns the cached component; if there is none,
 * it uses the first T found in the scene, and failing that it adds T to a new GameObject named
 * after T. OnDestroy clears the cache only when the cached object is the one being destroyed, so
 * Exists can then report false without creating anything.
 */
using UnityEngine;


public class AutoCreateSingletonMonoBehaviour<T> : MonoBehaviour
where T : MonoBehaviour
{
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(T)) as T;
                if (instance == null)
                {
                    Debug.Log("create singleton object: " + typeof(T).Name);
                    GameObject singleton = new GameObject();
                    singleton.name = typeof(T).Name;
                    instance = singleton.AddComponent<T>();

                    if (instance == null)
                    {
                        Debug.LogWarning("can't find singleton object: " + typeof(T).Name);
                        Debug.LogError("can't create singleton object: " + typeof(T).Name);
                        return null;
                    }
                }
            }
            return instance;
        }
    }

    public virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public static bool Exists
    {
        get { return instance != null; }
    }

    protected bool CheckInstance()
    {
        // Returns true when this GameObject was destroyed because a different instance is the
        // singleton.
        if (this != Instance)
        {
            Destroy(this.gameObject);
            return true;
        }
        return false;
    }

    private static T instance;
}
