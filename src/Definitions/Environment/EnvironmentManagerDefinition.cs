using UnityEngine;

namespace Definitions.Environment
{
	/// <summary>
	/// Picks the current environment, its fallback order and client version.
	/// </summary>
	[CreateAssetMenu(fileName = "EnvironmentManager", menuName = "Game/EnvironmentManager")]
	public class EnvironmentManagerDefinition: ScriptableObject
	{
		public EnvironmentDefinition CurrentEnv;
		public EnvironmentDefinition[] FallbackEnvironmentOrder;
		public string ClientVersion;
	}
}
