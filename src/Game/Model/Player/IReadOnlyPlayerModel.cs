/*
 * The read-only view of the player that the game model context exposes.
 */
namespace Game.Model.Player
{
	public interface IReadOnlyPlayerModel
	{
		string GetPlayerId();
	}
}
