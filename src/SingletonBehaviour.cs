/*
 * Per-type singleton: Awake registers the instance, replacing any earlier one, and Instance
 * searches the scene when none is set yet.
 */
using UnityEngine;

public abstract class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
    static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<T>();
            return _instance;
        }
    }

    public static bool HasInstance => Instance != null;

    protected virtual void Awake()
    {
        _instance = (T)this;
    }
}
