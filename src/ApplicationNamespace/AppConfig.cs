/*
 * Loads the environment settings asset once and exposes the current environment and client version
 * from it.
 */
namespace ApplicationNamespace
{
    public class AppConfig
    {
        public static readonly string ClientIdentifier = "AFKTrain";
        public static string DeveloperIdentifier { get; set; }

        private readonly Definitions.Environment.EnvironmentManagerDefinition _environment;

        public AppConfig()
        {
            // Resources.Load returns null if no asset exists at this path, and every getter below
            // would then throw NullReferenceException.
            _environment = UnityEngine.Resources.Load<Definitions.Environment.EnvironmentManagerDefinition>("Configs/Environment");
        }

        public Definitions.Environment.EnvironmentDefinition GetCurrentEnv()
        {
            return _environment.CurrentEnv;
        }

        public string GetClientVersion()
        {
            return _environment.ClientVersion;
        }

        public bool CompareCurrentEnvName(string value)
        {
            // Compares against the Unity object name of the environment asset, case-sensitively.
            return GetCurrentEnv().name == value;
        }
    }
}
