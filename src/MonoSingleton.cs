/*
 * Gives each MonoBehaviour subclass one shared instance. The getter takes one found in the scene
 * or creates a GameObject for it, and Awake claims the first instance to wake. Init runs once per
 * object, whichever path reaches it first.
 */
using UnityEngine;

/// <summary>
/// Scene singleton: Instance is the one in the scene, else a new GameObject holding one.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T _instance;
    private bool _inited;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    // AddComponent runs Awake at once, which sets _instance and calls Init, so the
                    // InitOnce below does nothing.
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                _instance.InitOnce();
            }
            return _instance;
        }
    }

    public static bool HasInstance()
    {
        return _instance != null;
    }

    public static void DestroyInstance()
    {
        if (_instance != null)
        {
            Destroy(_instance.gameObject);
        }
        _instance = null;
    }

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = (T)this;
        }
        // A later copy leaves _instance alone and never runs Init.
        if (_instance == this)
        {
            InitOnce();
        }
    }

    private void InitOnce()
    {
        if (!_inited)
        {
            _inited = true;
            Init();
        }
    }

    protected virtual void Init()
    {
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
