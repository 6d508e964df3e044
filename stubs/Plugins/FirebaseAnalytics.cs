/*
 * Plain stand-in for Firebase Analytics: nothing is sent anywhere or kept; logging an event
 * with its parameters is accepted, and nothing here throws.
 */
namespace Firebase.Analytics
{
    public class Parameter
    {
        public Parameter(string parameterName, string parameterValue) { }
        public Parameter(string parameterName, long parameterValue) { }
        public Parameter(string parameterName, double parameterValue) { }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters) { }
    }
}
