/*
 * Groups a player's session data into one object held by the player model.
 */
namespace Game.Model.Player
{
	public class PlayerData
	{
		public PlayerSessionData SessionData;
		
		public PlayerData(PlayerSessionData sessionData)
		{
			SessionData = sessionData;
		}
	}
}
