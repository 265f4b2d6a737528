/*
 * Gives each MonoBehaviour subclass one shared instance. The getter returns the cached one, else
 * finds one in the scene, else creates a new GameObject with the component. Init runs only on an
 * instance the getter creates. Quitting clears the cache.
 */
using UnityEngine;

public enum Scene { menu, game, login, lobby }
public enum Platform { Android, iOS, MAC}

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T m_Instance;
    public static T instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(T)) as T;

                if (m_Instance == null)
                {
                    m_Instance = new GameObject("Singleton of " + typeof(T)).AddComponent<T>();
                    m_Instance.Init();
                }
            }
            return m_Instance;
        }
    }
    /// <summary>
    /// Keeps the first instance that wakes; later ones are left in place and not destroyed.
    /// </summary>
    void Awake()
    {
        if (m_Instance == null)
            m_Instance = this as T;
    }
    public virtual void Init()
    {
    }
    void OnApplicationQuit()
    {
        m_Instance = null;
    }
}
