// Stand-in for Firebase's FirebaseAnalytics (Firebase.Analytics): writes each event as a log line.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventSignUp = "sign_up";
        public const string EventLogin = "login";
        public const string ParameterMethod = "method";

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Log.Debug(name + " " + parameterName + "=" + parameterValue, "FirebaseAnalytics");
        }
    }
}
