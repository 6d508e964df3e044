/*
 * Plain stand-in for Unity's Android Java bridge (AndroidJavaClass, AndroidJavaObject): there is no
 * Java VM here. A handle keeps the class name it was made for, and a static field reads as empty
 * (default).
 */
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string m_ClassName;
        public AndroidJavaObject(string className) { m_ClassName = className; }
        public string className { get { return m_ClassName; } }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        /// <summary>No Java class is loaded, so every static field reads as default.</summary>
        public T GetStatic<T>(string fieldName) { return default(T); }
    }
}
