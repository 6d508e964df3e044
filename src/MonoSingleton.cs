/*
 * Gives each subclass T one static instance reachable through the instance property. The getter
 * looks for an existing T in the scene, creates a new GameObject carrying T if none exists, and
 * calls Init on the result. Awake instead registers the first T to wake and calls Init there,
 * leaving later copies unregistered. OnApplicationQuit clears the reference.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T m_Instance = null;
    public static T instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(T)) as T;
                if (m_Instance == null)
                {
                    m_Instance = new GameObject("Temp Instance of " + typeof(T).ToString(), typeof(T)).GetComponent<T>();
                    if (m_Instance == null)
                    {
                        Debug.LogError("Problem during the creation of " + typeof(T).ToString());
                    }
                }

                // 만약 이벤트를 통해 인스턴스 생성(파일 리딩 등을 해야할 경우)운 초기화 처리의 의미가 없음으로
                // 보장성을 위해 Init을 UpdateManager()에서 처리 할 경우 처리를 보장하기 위해 직접 Init을 호출해 주도록한다.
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
            m_Instance.Init();
        }
    } 
    public virtual void Init() { }
    void OnApplicationQuit()
    {
        m_Instance = null;
    }
}
