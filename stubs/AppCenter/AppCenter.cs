// Stand-in for Microsoft.AppCenter (not served here): telemetry is not rebuilt, each call writes one
// line to standard error.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// The app secret is ignored and no service starts; only the service names are written.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            Console.Error.WriteLine($"AppCenter.Start: {string.Join(", ", services.Select(s => s.Name))}");
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine($"Analytics.TrackEvent: {name} {Crashes.Crashes.Describe(properties)}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine($"Crashes.TrackError: {exception.GetType().Name}: {exception.Message} {Describe(properties)}");
        }

        internal static string Describe(IDictionary<string, string> properties) =>
            properties == null ? "" : string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
    }
}

namespace Microsoft.AppCenter.Push
{
    public class Push
    {
    }
}
