using System.Collections.Generic;
using UnityEngine;

namespace Definitions.Game
{
	/// <summary>
	/// Editor asset listing sound names for a music playlist.
	/// </summary>
	[CreateAssetMenu(fileName = "MusicPlaylistDefinition", menuName = "Game/MusicPlaylistDefinition")]
	public class MusicPlaylistDefinition : ScriptableObject
	{
		public List<string> SoundList;
	}
}
