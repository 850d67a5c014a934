// Stand-in for Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes: nothing is
// sent anywhere; the user id and tracked errors are written to the trace output. Only the members the project calls.
using System;
using System.Diagnostics;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Trace.WriteLine("AppCenter stand-in started (nothing is sent).");
        }

        public static void SetUserId(string userId)
        {
            Trace.WriteLine("AppCenter stand-in, user: " + userId);
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, System.Collections.Generic.IDictionary<string, string> properties = null)
        {
            Trace.WriteLine("AppCenter stand-in, error: " + exception);
        }
    }
}
