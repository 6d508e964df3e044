/*
 * Plain stand-in for Firebase Analytics: nothing is sent anywhere; each logged event with its
 * parameters is kept in memory (logged), and nothing here throws.
 */
using System.Collections.Generic;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; private set; }
        public object Value { get; private set; }
        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { Name = parameterName; Value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public static readonly List<KeyValuePair<string, Parameter[]>> logged = new List<KeyValuePair<string, Parameter[]>>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            logged.Add(new KeyValuePair<string, Parameter[]>(name, parameters ?? new Parameter[0]));
        }
    }
}
