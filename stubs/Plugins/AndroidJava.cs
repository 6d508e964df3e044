/*
 * Plain stand-in for Unity's Android Java bridge (AndroidJavaClass, AndroidJavaObject): there is no
 * Java VM here. A handle is made for a class name, and a static field reads as empty (default).
 */
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        /// <summary>No Java class is loaded, so every static field reads as default.</summary>
        public T GetStatic<T>(string fieldName) { return default(T); }
    }
}
