/*
 * Base class for singleton components that persist across scenes and save and load themselves.
 * Subclasses implement Init, Save and Load. main returns the single instance, finding or creating
 * it on demand.
 */
using UnityEngine;

/// <summary>
/// Monobehaviour가 필요한 Singleton 클래스.
/// 자동으로 초기화됨.
/// </summary>
public abstract class MonoSave<T> : MonoBehaviour where T : MonoSave<T>
{
    private static T m_Instance = null;
    public static string PKeyName = null;

    public abstract void Init();
    public abstract void Save();
    public abstract void Load();

    public static string GetKey()
    {
        return LB_GameManager.instance.Key;
    }


    public static T main
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(T)) as T;

                if (m_Instance == null)
                {
                    // AddComponent runs Awake at once, and Awake already calls Init, so on this
                    // path Init runs twice.
                    m_Instance = new GameObject("Temp Save Instance of " + typeof(T).ToString(),
                                 typeof(T)).GetComponent<T>();

                    if (m_Instance == null)
                    {
                        Debug.LogError("Problem during the creation of " + typeof(T).ToString());
                    }
                }
                m_Instance.Init();
            }

            return m_Instance;
        }
    }

    void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this as T;
            // Stores the subclass type name encrypted with LB_GameManager's key, so that manager
            // must exist first; each closed generic type has its own PKeyName.
            PKeyName = EncryptionByPhrase.Encrypt(main.GetType().Name, GetKey());

            m_Instance.Init();

            DontDestroyOnLoad(this);
        }
        else
        {
            // Later copies remove only this component, and the first instance stays.
            Destroy(this);
        }
    }

    void OnApplicationQuit()
    {
        m_Instance = null;
    }
}
