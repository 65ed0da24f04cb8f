using UnityEngine;
using DalleMex.Libraries.Logging;

namespace Definitions.Environment
{
	/// <summary>
	/// Per-environment asset holding application identifier, product name and log level.
	/// </summary>
	[CreateAssetMenu(fileName = "EnvironmentDefinition", menuName = "Game/EnvironmentDefinition")]
	public class EnvironmentDefinition: ScriptableObject
	{
		public string ApplicationIdentifier;
		public string ProductName;
		public LogLevel Logging;
	}
}
