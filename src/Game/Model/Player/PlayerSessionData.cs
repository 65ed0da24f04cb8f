/*
 * Serializable session record holding only the player's id string.
 */
using System;

namespace Game.Model.Player
{
	[Serializable]
	public class PlayerSessionData
	{
		public string PlayerId;
	}
}
