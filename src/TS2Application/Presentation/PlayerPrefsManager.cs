/*
 * Stores booleans and strings in Unity PlayerPrefs under keys scoped to the current player id.
 * After each write it raises OnPlayerPrefsChangedEvent through the game model's event aggregator.
 * Every read and write needs the player model to return an id, since the key is built from it.
 */
using Game.Presentation;
using DalleMex.Common;

namespace TS2Application.Presentation
{
	public class PlayerPrefsManager
	{
		public const string DisclaimerKey = "DISCLAIMER_KEY";
		public const string TemporaryDispatcherNotificationVisibilityKey = "TEMPORARY_DISPATCHER_NOTIFICATION_KEY";
		public const string SeenDailyOfferExpiredTime = "DAILY_OFFER_SEEN_EXPIRED_TIME";
		public const string SeenSpecialOfferAfterStartup = "SPECIAL_OFFER_SEEN_AFTER_STARTUP";

		private readonly PresentationContext _context;

		private EventAggregator EventAggregator => _context.GameModel.EventAggregator;

		public PlayerPrefsManager(PresentationContext context)
		{
			_context = context;
		}

		public struct OnPlayerPrefsChangedEvent : IEvent
		{
			public string Key;
		}

		public bool GetBool(string keyRaw)
		{
			var key = SaltWithPid(keyRaw);
			// Booleans are stored as ints 1 and 0; a missing key reads as false.
			return UnityEngine.PlayerPrefs.HasKey(key) && UnityEngine.PlayerPrefs.GetInt(key) == 1;
		}

		public bool GetBoolOrDefault(string keyRaw, bool defaultValue = default(bool))
		{
			var key = SaltWithPid(keyRaw);
			return !UnityEngine.PlayerPrefs.HasKey(key) ? defaultValue : UnityEngine.PlayerPrefs.GetInt(key) == 1;
		}

		public void SetBool(string keyRaw, bool value)
		{
			UnityEngine.PlayerPrefs.SetInt(SaltWithPid(keyRaw), value ? 1 : 0);
			// Listeners receive the raw key, not the salted one, so they can compare it against
			// the constants above.
			DispatchPlayerPrefsChangedEvent(keyRaw);
		}

		public string GetString(string keyRaw)
		{
			var key = SaltWithPid(keyRaw);
			return !UnityEngine.PlayerPrefs.HasKey(key) ? "" : UnityEngine.PlayerPrefs.GetString(key);
		}

		public string GetStringOrDefault(string keyRaw, string defaultValue = "")
		{
			var key = SaltWithPid(keyRaw);
			return !UnityEngine.PlayerPrefs.HasKey(key)
				? defaultValue
				: UnityEngine.PlayerPrefs.GetString(key);
		}

		public void SetString(string keyRaw, string value)
		{
			UnityEngine.PlayerPrefs.SetString(SaltWithPid(keyRaw), value);
			DispatchPlayerPrefsChangedEvent(keyRaw);
		}

		private string SaltWithPid(object input)
		{
			var playerId = _context.GameModel.PlayerModelReadOnly.GetPlayerId();
			// Example: DisclaimerKey for player id 42 becomes "DISCLAIMER_KEY, Pid: 42", so each
			// player on the device has separate values.
			return $"{input}, Pid: {playerId}";
		}

		private void DispatchPlayerPrefsChangedEvent(string key)
		{
			EventAggregator.Trigger(new OnPlayerPrefsChangedEvent { Key = key });
		}
	}
}
