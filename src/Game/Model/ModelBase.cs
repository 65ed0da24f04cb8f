/*
 * Base for models that persist themselves as JSON in PlayerPrefs through JsonUtility, giving
 * subclasses the shared GameModelContext.
 */
using UnityEngine;

namespace Game.Model
{
	public class ModelBase
	{
		protected GameModelContext _modelContext;

		public ModelBase(GameModelContext modelContext)
		{
			_modelContext = modelContext;
		}
		
		/// <summary>
		/// Falls back to a fresh T when the key is missing, its string is empty, or parsing throws.
		/// </summary>
		protected T LoadModelFromPrefs<T>(string prefsKey) where T : new()
		{
			Log.Debug($"Trying to load {prefsKey}!");
			
			if (!PlayerPrefs.HasKey(prefsKey))
			{
				Log.Debug($"No {prefsKey}!");
				return new T();
			}

			var json = PlayerPrefs.GetString(prefsKey);
			
			if (string.IsNullOrEmpty(json))
			{
				Log.Debug($"No {prefsKey}!");
				return new T();
			}

			try
			{
				Log.Debug($"Parsing {prefsKey}!");
				return JsonUtility.FromJson<T>(json);
			}
			catch (System.Exception e)
			{
				Log.Error($"Can't deserialize {prefsKey}! {e}");
			}

			return new T();
		}

		/// <summary>
		/// Overwrites the key with the JSON form of data.
		/// </summary>
		protected void SaveModelToPrefs<T>(T data, string prefsKey)
		{
			var json = JsonUtility.ToJson(data);
			PlayerPrefs.SetString(prefsKey, json);
			
			Log.Debug($"{prefsKey} saved!");
		}
	}
}
