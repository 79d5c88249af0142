/*
 * Stand-in for the Firebase app and Firebase Analytics (a service, not rebuilt). Dependencies are
 * always available; nothing is sent: each event and user property is written through Debug.Log
 * with its parameters, so a run shows what the game would report.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { return Task.FromResult(DependencyStatus.Available); }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string name;
        readonly object value;

        public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { name = parameterName; value = parameterValue; }

        public override string ToString() { return name + "=" + value; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventAppOpen = "app_open";

        public static void LogEvent(string name) { Debug.Log("Analytics event " + name); }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("Analytics event " + name + " (" + string.Join(", ", (object[])parameters) + ")");
        }

        public static void SetUserProperty(string name, string property) { Debug.Log("Analytics user property " + name + " = " + property); }
    }
}
