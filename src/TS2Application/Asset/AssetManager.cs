/*
 * Serves sprites, audio clips and prefabs from Unity Resources and maps game enums to sprites and
 * display names. The main sprite atlas and all audio clips are loaded once in the constructor and
 * kept for the object's lifetime; later lookups only read these cached collections. Sprite lookups
 * go through GetSprite, which replaces a missing named sprite with the sprite for a fallback id.
 * Enum values with no matching case throw ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Presentation;
using DalleMex.Common;
using UnityEngine;
using UnityEngine.U2D;

namespace TS2Application.Asset
{
	public class AssetManager
	{
		private const string PrefabsDir = "DynamicPrefabs/";
		/// <summary>
		/// Folder under Resources; every AudioClip in it is loaded eagerly by the constructor.
		/// </summary>
		private const string AudioClipsDir = "AudioClips";
		private const string MainSpriteAtlas = "Atlas/MainSpriteAtlas";

		private readonly PresentationContext _context;
		private readonly SpriteAtlas _mainAtlas;
		private readonly List<AudioClip> _audioClips;
		private readonly Dictionary<int, Sprite> _articleSprites;

		public AssetManager(PresentationContext context)
		{
			_context = context;
			_mainAtlas = Resources.Load<SpriteAtlas>(MainSpriteAtlas);
			// All clips are loaded up front; GetAudioClip only searches this list and never loads.
			_audioClips = Resources.LoadAll<AudioClip>(AudioClipsDir).ToList();
			_articleSprites = new Dictionary<int, Sprite>();
		}

		public Sprite GetCargoSprite (Game.Model.CargoType cargoType) {
			switch (cargoType)
			{
				case Game.Model.CargoType.Wood: return GetSprite("TS2-Materials_wood");
				case Game.Model.CargoType.Coal: return GetSprite("TS2-Materials_coal_ore");
				case Game.Model.CargoType.Steel: return GetSprite("TS2-Materials_steel");
				case Game.Model.CargoType.Oil: return GetSprite("TS2-Materials_crude_oil");
				case Game.Model.CargoType.Goods: return GetSprite("goods");
				case Game.Model.CargoType.Gem: return GetSprite("gem_1");
				default: throw new ArgumentOutOfRangeException(nameof(cargoType), cargoType, null);
			}
		}
		
		public Sprite GetRaritySprite(Game.Model.RarityType rarity)
		{
			switch (rarity)
			{
				case Game.Model.RarityType.Common: return GetSprite("rarity_common");
				case Game.Model.RarityType.Rare: return GetSprite("rarity_rare");
				case Game.Model.RarityType.Unique: return GetSprite("rarity_unique");
				case Game.Model.RarityType.Epic: return GetSprite("rarity_epic");
				case Game.Model.RarityType.Legendary: return GetSprite("rarity_legendary");
				default: throw new ArgumentOutOfRangeException(nameof(rarity), rarity, null);
			}
		}
		
		public string GetRarityName (Game.Model.RarityType rarity) {
			switch (rarity)
			{
				case Game.Model.RarityType.Common: return "Common";
				case Game.Model.RarityType.Rare: return "Rare";
				case Game.Model.RarityType.Unique: return "Unique";
				case Game.Model.RarityType.Epic: return "Epic";
				case Game.Model.RarityType.Legendary: return "Legendary";
				default: throw new ArgumentOutOfRangeException(nameof(rarity), rarity, null);
			}
		}

		/// <summary>
		/// Example: GetSprite("wood") with no such atlas entry logs the id and returns the sprite
		/// named "missing" instead.
		/// </summary>
		public Sprite GetSprite(string spriteId, string spriteMissingId = "missing") {
			Sprite GetMissingSprite() {
				return _mainAtlas.GetSprite(spriteMissingId);
			}
			
			var asset = FindSprite(spriteId);
			if (asset == null) {
				Log.Debug("Sprite not found. Id=" + spriteId);
			}

			// Uses UnityEngine.Object's bool conversion, which is false for null and for destroyed
			// objects.
			return asset ? asset : GetMissingSprite();
		}
		
		public Sprite FindSprite(string spriteId) {
			// Null or empty ids return null without touching the atlas; GetSprite then logs and
			// uses the fallback.
			if (string.IsNullOrEmpty(spriteId)) {
				return null;
			}

			return _mainAtlas.GetSprite(spriteId);
		}

		public AudioClip GetAudioClip(string audioId) {
			// Linear search by clip name; it returns null when no clip matches, and the first
			// match when names repeat.
			return _audioClips.Find(x => x.name == audioId);
		}
		
		public T LoadPrefab<T>(string path) where T : Component {
			// Path is relative to DynamicPrefabs: "Ui/Button" loads
			// Resources/DynamicPrefabs/Ui/Button and returns its component of type T.
			return LoadAsset<T>(path);
		}
		
		public void UnloadUnusedAssets() {
			// Releases Resources assets with no remaining references, then forces a full managed
			// garbage collection.
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}

		#region Static API

		public static ResourceRequest LoadAssetAsync<T>(string path) where T : UnityEngine.Object {
			// Unlike LoadAsset, the path is used as given, without the DynamicPrefabs prefix.
			var request = Resources.LoadAsync<T>(path);
			if (request == null) {
				Log.Debug("Couldn't load object: " + path);
			}

			return request;
		}
		
		private static T LoadAsset<T>(string path) where T : UnityEngine.Object {
			var asset = Resources.Load<T>(PrefabsDir + path);
			
			if (asset == null) {
				Log.Debug("Couldn't load object: " + path);
			}

			return asset;
		}

		#endregion
		
		public string GetStatName(Game.Model.StatType statType) {
			switch (statType)
			{
				case Game.Model.StatType.Power: return "Power";
				case Game.Model.StatType.Speed: return "Speed";
				case Game.Model.StatType.Durability: return "Durability";
				// DurabilityLoss is shown to players as "Wear".
				case Game.Model.StatType.DurabilityLoss: return "Wear";
				
				case Game.Model.StatType.CargoBonus: return "Cargo";
				case Game.Model.StatType.CargoWood: return "Wood";
				case Game.Model.StatType.CargoCoal: return "Coal";
				case Game.Model.StatType.CargoSteel: return "Steel";
				case Game.Model.StatType.CargoOil: return "Oil";
				case Game.Model.StatType.CargoGoods: return "Goods";
				default: throw new ArgumentOutOfRangeException(nameof(statType), statType, null);
			}
		}
		
		public Sprite GetStatSprite(Game.Model.StatType statType) {
			switch (statType)
			{
				case Game.Model.StatType.Power: return GetSprite("power");
				case Game.Model.StatType.Speed: return GetSprite("speed");
				case Game.Model.StatType.Durability: return GetSprite("durability");
				case Game.Model.StatType.DurabilityLoss: return GetSprite("wear");
				
				case Game.Model.StatType.CargoBonus: return GetSprite("cargo");
				// Cargo stat icons reuse the same atlas ids as GetCargoSprite, so CargoWood and
				// CargoType.Wood both resolve to the wood material sprite.
				case Game.Model.StatType.CargoWood: return GetSprite("TS2-Materials_wood");
				case Game.Model.StatType.CargoCoal: return GetSprite("TS2-Materials_coal_ore");
				case Game.Model.StatType.CargoSteel: return GetSprite("TS2-Materials_steel");
				case Game.Model.StatType.CargoOil: return GetSprite("TS2-Materials_crude_oil");
				case Game.Model.StatType.CargoGoods: return GetSprite("goods");
				default: throw new ArgumentOutOfRangeException(nameof(statType), statType, null);
			}
		}
	}
}
