/*
 * Holds one PlayerData, created with an empty session in the constructor. GetPlayerId reads the
 * PlayerId from that session.
 */
using Game.Model.Player;
using UnityEngine;

namespace Game.Model.Player
{
	public class PlayerModel : ModelBase, IReadOnlyPlayerModel
	{
		private PlayerData _playerData;

		public PlayerModel(GameModelContext modelContext)
			: base(modelContext)
		{
			_playerData = new PlayerData(new PlayerSessionData());
		}

		public PlayerData GetPlayer()
		{
			return _playerData;
		}

		public string GetPlayerId()
		{
			return _playerData?.SessionData.PlayerId;
		}
	}
}
