// Stand-in for the AppsFlyer SDK's AppsFlyer (AppsFlyerSDK): writes each event as a log line.
using System.Collections.Generic;
using System.Linq;

namespace AppsFlyerSDK
{
    public class AppsFlyer
    {
        public static void sendEvent(string eventName, Dictionary<string, string> eventValues)
        {
            var values = eventValues == null ? "" : string.Join(", ", eventValues.Select(x => x.Key + "=" + x.Value));
            Log.Debug(eventName + " {" + values + "}", "AppsFlyer");
        }
    }
}
