// Stand-in for Firebase for Unity (namespaces Firebase and Firebase.Analytics): the dependency
// check always finds everything available, and analytics calls are written to the log.
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    /// <summary>
    /// The dependency check here never inspects the device, whereas Firebase's check can report
    /// Google Play services missing or outdated on Android.
    /// </summary>
    public sealed class FirebaseApp : IDisposable
    {
        /// <summary>Completes at once with Available.</summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);

        public void Dispose() { }
    }
}

namespace Firebase.Analytics
{
    public class Parameter : IDisposable
    {
        public Parameter(string parameterName, long parameterValue) : this(parameterName, (object)parameterValue) { }

        public Parameter(string parameterName, string parameterValue) : this(parameterName, (object)parameterValue) { }

        private Parameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }

        public void Dispose() { }

        public override string ToString() => Name + "=" + Value;
    }

    public sealed class FirebaseAnalytics
    {
        public static void SetAnalyticsCollectionEnabled(bool enabled) => Debug.Log("Firebase: analytics collection " + (enabled ? "enabled" : "disabled"));

        public static void SetUserId(string userId) => Debug.Log("Firebase: user id " + userId);

        public static void SetUserProperty(string name, string property) => Debug.Log($"Firebase: user property {name}={property}");

        public static void LogEvent(string name, params Parameter[] parameters) =>
            Debug.Log("Firebase event: " + name + " {" + string.Join(", ", parameters.Select(p => p.ToString())) + "}");
    }
}
