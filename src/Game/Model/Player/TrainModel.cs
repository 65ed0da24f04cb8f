/*
 * Keeps the player's train (level, locomotive, wagon list and three purchasable upgrades) and
 * works out its live stats by adding the level definition, the locomotive's stats and the upgrade
 * values. The constructor loads TrainData from PlayerPrefs JSON. When nothing usable loads, it
 * builds a starter train instead, and both paths end by setting _mainDefinition to the current
 * level. Wagon and locomotive swaps and upgrade purchases go through the shared WarehouseModel,
 * which holds spare items, cargo stock and current durability. LevelUp moves to the next
 * definition and resets upgrades and the warehouse, and changes are written only when SaveModel is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;

using UnityEngine;
using Analytics;


namespace Game.Model.Player
{
	public class TrainModel : ModelBase
	{
		public static string PLAYER_PREFS_TRAIN_MODEL_KEY = "TRAIN_MODEL";

		public TrainData TrainData { get; set; }

		/// <summary>
		/// Definition row for the current Level. Every stat getter reads it, so it must be
		/// reassigned whenever Level changes or data is loaded.
		/// </summary>
		MainDefinition _mainDefinition;

		// -----------------------------------
        // Properties
        // -----------------------------------
		public int Level { get => TrainData.Level; }
		public Item Locomotive { get => TrainData.Locomotive; }
		public List<Item> Wagons { get => TrainData.Wagons; }

		// Current stats
		public int Power { get => _mainDefinition.Power + Locomotive.GetStatValue(StatType.Power); }
		/// <summary>
		/// Speed and Durability include bought upgrades on top of the locomotive, while Power and
		/// DurabilityLoss do not.
		/// </summary>
		public int Speed { get => _mainDefinition.Speed + Locomotive.GetStatValue(StatType.Speed) + GetUpgradeValue(StatType.Speed); }
		public int Durability { get => _mainDefinition.Durability + Locomotive.GetStatValue(StatType.Durability) + GetUpgradeValue(StatType.Durability); }
		public int DurabilityLoss { get => _mainDefinition.DurabilityLoss + Locomotive.GetStatValue(StatType.DurabilityLoss); }

		public int NextLevelDistance { get => _mainDefinition.Distance; }
		
		// Base stats without locomotive
		public int BasePower { get => _mainDefinition.Power; }

		public int BaseSpeed { get => _mainDefinition.Speed + GetUpgradeValue(StatType.Speed); }
		public int BaseDurability { get => _mainDefinition.Durability + GetUpgradeValue(StatType.Durability); }
		public int BaseDurabilityLoss { get => _mainDefinition.DurabilityLoss; }

		public int BaseCargoBonus { get => _mainDefinition.Cargo + GetUpgradeValue(StatType.CargoBonus); }
		public int BaseSpeedUpgrade { get => _mainDefinition.UpgradeSpeed; }
		public int BaseDurabilityUpgrade { get => _mainDefinition.UpgradeDurability; }
		public int BaseCargoUpgrade { get => _mainDefinition.UpgradeCargo; }

		/// <summary>
		/// Looked up on each access for Level + 1. The PowerUp getters below subtract the current
		/// definition to show what the next level adds.
		/// </summary>
		public MainDefinition NextMainDefinition { get => _modelContext.Definitions.GetMainDefinition(Level + 1); }
		// Next level stats power up (Distance upgrade dont show because it increase each time)
		public int PowerUpSpeedIncrement { get => NextMainDefinition.Speed - _mainDefinition.Speed; }
		public int PowerUpDurabilityIncrement { get => NextMainDefinition.Durability - _mainDefinition.Durability; }
		public int PowerUpDurabilityLossIncrement { get => NextMainDefinition.DurabilityLoss - _mainDefinition.DurabilityLoss; }
		public int PowerUpCargoIncrement { get => NextMainDefinition.Cargo - _mainDefinition.Cargo; }

		public ItemGenerator ItemGenerator { get; }

		/// <summary>
		/// Load first, then create a new train only if loading left TrainData null. That case also
		/// logs a sign-up event, and a login event is logged every time.
		/// </summary>
		public TrainModel(GameModelContext modelContext) : base(modelContext)
		{
			ItemGenerator = new ItemGenerator(modelContext.Definitions);

			LoadModel();
			if (TrainData == null)
			{
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSignUp, FirebaseAnalytics.ParameterMethod, "google_play");
				AnalyticsManager.Log_Registration();
				Init();
			}
			FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin, FirebaseAnalytics.ParameterMethod, "google_play");
			AnalyticsManager.Log_Login();
		}

		/// <summary>
		/// _mainDefinition is set before ResetUpgrades because each generated UpgradeData and its
		/// price read it. RestoreReferencesInTrainData then attaches asset definitions by AssetId
		/// and sets _mainDefinition again for the same level.
		/// </summary>
		public void Init()
		{
			TrainData = new TrainData();
			TrainData.Level = 1;
			TrainData.Locomotive = new Item(RarityType.Common, new List<StatData>() { new StatData(StatType.Power, 1) }, 14);
			TrainData.Wagons = new List<Item>()
			{
				new Item(RarityType.Common, new List<StatData>(){ new StatData(StatType.CargoWood, 10) }, 44),
				new Item(RarityType.Common, new List<StatData>(){ new StatData(StatType.CargoCoal, 10) }, 30),
				new Item(RarityType.Common, new List<StatData>(){ new StatData(StatType.CargoSteel, 10) }, 15),
				new Item(RarityType.Common, new List<StatData>(){ new StatData(StatType.CargoOil, 10) }, 16),
				new Item(RarityType.Common, new List<StatData>(){ new StatData(StatType.CargoGoods, 10) }, 8)
			};
			TrainData.Upgrades = new List<UpgradeData>();
			_mainDefinition = _modelContext.Definitions.GetMainDefinition(Level);
			
			ResetUpgrades();
			RestoreReferencesInTrainData(TrainData);
		}

		/// <summary>
		/// Replaces the upgrades with fresh level-0 entries for Speed, Durability and CargoBonus,
		/// each with a newly rolled price.
		/// </summary>
		private void ResetUpgrades()
		{
			TrainData.Upgrades.Clear();
			TrainData.Upgrades.Add(GenerateUpgrade(StatType.Speed));
			TrainData.Upgrades.Add(GenerateUpgrade(StatType.Durability));
			TrainData.Upgrades.Add(GenerateUpgrade(StatType.CargoBonus));
		}

		private UpgradeData GenerateUpgrade(StatType statType)
		{
			UpgradeData upgradeData = new UpgradeData(statType, _mainDefinition);
			upgradeData.NextUpgradePrice = GenerateUpgradePrice(statType, upgradeData.UpgradeLevel);
			return upgradeData;
		}


		/// <summary>
		/// Adds the base cargo, the CargoBonus upgrade and the wagons' values for statType, then
		/// scales the sum by the locomotive's value for that stat as a percentage. Example: (20 + 5
		/// + 15) * (1 + 10/100) = 44.
		/// </summary>
		public int GetCargo(StatType statType)
        {
			return Mathf.RoundToInt((_mainDefinition.Cargo + GetUpgradeValue(StatType.CargoBonus) + Wagons.Select(x => x.GetStatValue(statType)).Sum()) *
				(1f + Locomotive.GetStatValue(statType)/100f));
        }

		public int GetCargo(CargoType cargoType)
        {
			// Relies on the cargo stat entries following CargoWood in the same order as CargoType,
			// so the enum offset maps one to the other.
			StatType statType = (StatType)((int)StatType.CargoWood + (int)cargoType);
			return GetCargo(statType);
        }

		public int GetBestWagonStat(StatType statType)
        {
			// Max() throws on an empty sequence, so an empty wagon list returns 0 first.
			if (Wagons.Count == 0)
				return 0;
			return Wagons.Select(x => x.GetStatValue(statType)).Max();

        }

		public int GetUpgradeValue(StatType statType)
        {
			// Returns 0 when no upgrade entry exists for the stat.
			return TrainData.GetUpgradeData(statType)?.GetValue() ?? 0;
        }

		public void AddWagon(Item wagon)
        {
			// Power is the wagon capacity, so the call does nothing once the train is full.
			if (Wagons.Count >= Power)
				return;
			_modelContext.WarehouseModel.RemoveWagon(wagon);
			TrainData.Wagons.Add(wagon);
		}

		public void SwapWagon(int index, Item wagon)
		{
			// An index at or past the end is ignored. Otherwise the new wagon leaves the warehouse
			// and the replaced one goes back into it.
			if (TrainData.Wagons.Count <= index)
				return;
			_modelContext.WarehouseModel.RemoveWagon(wagon);
			Item prevWagon = TrainData.Wagons[index];
			TrainData.Wagons[index] = wagon;
			_modelContext.WarehouseModel.AddWagon(prevWagon);
		}

		public void SetLocomotive(Item locomotive)
        {
			// Stores the durability fraction before the swap changes Durability. Example: 30 of 60
			// is 0.5, and with a new Durability of 80 the value becomes 40.
			double durabilityPercentLeft = _modelContext.WarehouseModel.CurrentDurability / Durability;
			_modelContext.WarehouseModel.RemoveLocomotive(locomotive);
			Item prevLoco = TrainData.Locomotive;
			TrainData.Locomotive = locomotive;
			// A weaker locomotive lowers Power, so wagons are removed from the end and returned to
			// the warehouse until the count fits the new capacity.
			while(Wagons.Count > Power)
            {
				Item wagon = Wagons[Wagons.Count - 1];
				Wagons.RemoveAt(Wagons.Count - 1);
				_modelContext.WarehouseModel.AddWagon(wagon);
			}

			_modelContext.WarehouseModel.AddLocomotive(prevLoco);
			_modelContext.WarehouseModel.WarehouseData.CurrentDurability = Durability * durabilityPercentLeft;
		}

		public int GetLocomotiveStat(StatType statType)
        {
			return Locomotive.GetStatValue(statType);
		}

		// ======================
		// Upgrade
		// ======================

		public bool CanUpgrade(StatType statType)
        {
			// A null price means no upgrade entry exists, so the upgrade is refused. An empty
			// price list passes every check and returns true.
			List<ArticleVO> price = GetUpgradePrice(statType);
			if (price == null)
				return false;
			foreach(ArticleVO articleVO in price)
            {
				if (_modelContext.WarehouseModel.GetCargoAmount(articleVO.Id) < articleVO.Amount)
					return false;
            }
			return true;
        }

		public bool IsMaxUpgradeLevel(StatType statType)
        {
			// For Power the limit is the train level against the definitions' maximum level, not
			// an UpgradeData entry.
			if (statType == StatType.Power)
				return Level >= _modelContext.Definitions.GetMaxLevel();
			UpgradeData upgradeData = TrainData.GetUpgradeData(statType);
			if (upgradeData == null)
            {
				Log.Error($"Missing upgrade data for statType={statType}!");
				// A missing entry is reported as maxed, which makes Upgrade return early.
				return true;
            }
			int max_upgrade_count = GetMaxUpgradeLevelForStat(statType);
			return upgradeData.UpgradeLevel >= max_upgrade_count;
		}

		public int GetMaxUpgradeLevelForStat(StatType statType)
        {
			switch(statType)
            {
				case StatType.Speed:
					return _mainDefinition.UpgradeSpeedCount;
				case StatType.Durability:
					return _mainDefinition.UpgradeDurabilityCount;
				case StatType.CargoBonus:
					return _mainDefinition.UpgradeCargoCount;
				// Stats without per-level upgrade counts get 0, so they are always at max.
				default:
					return 0;
            }
        }

		public List<ArticleVO> GetUpgradePrice(StatType statType)
        {
			UpgradeData upgradeData = TrainData.GetUpgradeData(statType);
			if (upgradeData == null)
			{
				Log.Error($"Missing upgrade data for statType={statType}!");
				return null;
			}
			return upgradeData.NextUpgradePrice;
		}

		public void Upgrade(StatType statType)
        {
			if (IsMaxUpgradeLevel(statType))
				return;

			if (!CanUpgrade(statType))
				return;

			List<ArticleVO> price = GetUpgradePrice(statType);
			// Cargo is paid before the level changes. Both checks above have already passed at
			// this point.
			_modelContext.WarehouseModel.RemoveArticles(price);
			
			//keep current durability
			double scaleDur = 1;
			if(statType == StatType.Durability)
            {
				// The fraction is taken before UpgradeLevel++ because Durability includes the
				// upgrade value. Example: 45/60 = 0.75, and if the upgrade adds 5 the value
				// becomes 65 * 0.75 = 48.75.
				scaleDur = _modelContext.WarehouseModel.CurrentDurability / Durability;
			}

			UpgradeData upgradeData = TrainData.GetUpgradeData(statType);

			if (upgradeData == null)
			{
				Log.Error($"Missing upgrade data for statType={statType}!");
				return;
			}
			upgradeData.UpgradeLevel++;
			// The price for the next purchase is rolled as soon as the current one is bought, so
			// it stays fixed until the following upgrade or a reset.
			upgradeData.NextUpgradePrice = GenerateUpgradePrice(statType, upgradeData.UpgradeLevel);

			if (statType == StatType.Durability)
			{
				_modelContext.WarehouseModel.WarehouseData.CurrentDurability = Durability * scaleDur;
			}			
		}

		private List<ArticleVO> GenerateUpgradePrice(StatType statType, int upgradeLevel)
        {
			switch(statType)
            {
				case StatType.Speed:
					// The base price grows by a per-stat factor for each level bought. Example:
					// 100 * 1.02^10 is about 121.9, which rounds to 122, and is then scattered by
					// 5% and split across 2 cargo types.
					return GetRandomUniquePrice(Mathf.RoundToInt(_mainDefinition.UpgradeSpeedPrice * Mathf.Pow(1.02f, upgradeLevel)), 2, 5);
				case StatType.Durability:
					return GetRandomUniquePrice(Mathf.RoundToInt(_mainDefinition.UpgradeDurabilityPrice * Mathf.Pow(1.013f, upgradeLevel)), 2, 5);
				case StatType.CargoBonus:
					return GetRandomUniquePrice(Mathf.RoundToInt(_mainDefinition.UpgradeCargoPrice * Mathf.Pow(1.01f, upgradeLevel)), 2, 5);
				default:
					Log.Error($"Wrong stat type in GetUpgradePrice {statType}");
					return null;
            }
		}


		/// <summary>
		/// Puts roughly amount of each of the five cargo types on the list, then deletes random
		/// entries until priceCount remain. Example: with priceCount 2, three random entries are
		/// removed. An amount of 0 gives an empty list.
		/// </summary>
		public static List<ArticleVO> GetRandomUniquePrice(int amount, int priceCount, int scatterPercentage = 0)
        {
			if (amount == 0)
            {
				Log.Warning($"Amount is 0 in upgrade price!");
				return new List<ArticleVO>();
			}
			if (priceCount > 5)
            {
				Log.Error($"Max priceCount is 5!");
				priceCount = 5;
            }


			List<ArticleVO> articles = new List<ArticleVO>()
			{
				new ArticleVO(CargoType.Wood, GetAmountScattered(amount, scatterPercentage)),
				new ArticleVO(CargoType.Coal, GetAmountScattered(amount, scatterPercentage)),
				new ArticleVO(CargoType.Steel, GetAmountScattered(amount, scatterPercentage)),
				new ArticleVO(CargoType.Oil, GetAmountScattered(amount, scatterPercentage)),
				new ArticleVO(CargoType.Goods, GetAmountScattered(amount, scatterPercentage))
			};

			// Remove random articles to make cost more unique
			for (int i = 0; i < 5 - priceCount; ++i)
            {
				int removeIndex = UnityEngine.Random.Range(0, articles.Count);
				articles.RemoveAt(removeIndex);
            }

			return articles;
		}

		/// <summary>
		/// Picks a value within plus or minus scatter percent of amount. Random.Range on ints
		/// excludes its upper bound, so 122 with 5% (a = 6) gives 116..127. When a rounds below 1
		/// (8 at 5% gives 0.4) the amount is returned unchanged.
		/// </summary>
		private static int GetAmountScattered(int amount, int scatter)
        {
			if (scatter == 0)
				return amount;
			int a = Mathf.RoundToInt(amount * (scatter/100f));
			if (a < 1)
				return amount;
			return UnityEngine.Random.Range(amount - a, amount + a);
		}

		// ======================
		// Progress
		// ======================

		public void LevelUp()
		{
			// The definition is refreshed before ResetUpgrades so that the new upgrades and their
			// prices use the new level's values.
			TrainData.Level++;
			_mainDefinition = _modelContext.Definitions.GetMainDefinition(Level);
			ResetUpgrades();
			_modelContext.WarehouseModel.Reset();
		}

		// -----------------------------------
		// Save/Load Logic
		// -----------------------------------

		// After deserialization all unity object references are missing, so we need to restore them by id.
		private void RestoreReferencesInTrainData(TrainData train)
		{
			// When an AssetId no longer matches a definition, a random locomotive asset is chosen
			// using its Power stat value and its AssetId is rewritten. Wagons below fall back the
			// same way using the cargo type of their first stat.
			train.Locomotive.LocoDef = _modelContext.Definitions.GetLocomotiveAssetDefinition(train.Locomotive.AssetId);
			if (train.Locomotive.LocoDef == null)
			{
				var power = train.Locomotive.Stats.Find((x) => x.Type == StatType.Power);
				train.Locomotive.LocoDef = _modelContext.Definitions.GetRandomLocomotiveAssetDefinition(power.Value);
				train.Locomotive.AssetId = train.Locomotive.LocoDef.Id;
			}

			foreach (var wagon in Wagons)
			{
				wagon.WagonDef = _modelContext.Definitions.GetWagonAssetDefinition(wagon.AssetId);
				if (wagon.WagonDef == null)
				{
					wagon.WagonDef = _modelContext.Definitions.GetRandomWagonAssetDefinition(wagon.Stats[0].Type.ToCargoType());
					wagon.AssetId = wagon.WagonDef.Id;
				}
			}
			_mainDefinition = _modelContext.Definitions.GetMainDefinition(Level);
			// UpgradeData._definition is private and so not written by JsonUtility. Each loaded
			// entry needs it reattached before GetValue can work.
			foreach (var upgradeData in train.Upgrades)
            {
				upgradeData.SetMainDefinition(_mainDefinition);
            }
		}

		public void LoadModel()
		{
			Log.Debug($"Trying to load TrainData!");
			// A missing key or an empty string returns without touching TrainData, which during
			// construction means it stays null.
			if (!PlayerPrefs.HasKey(PLAYER_PREFS_TRAIN_MODEL_KEY))
			{
				Log.Debug($"No TrainData!");
				return;
			}

			var text = PlayerPrefs.GetString(PLAYER_PREFS_TRAIN_MODEL_KEY);
			if (string.IsNullOrEmpty(text))
			{
				Log.Debug($"No TrainData!");
				return;
			}

			try
			{
				Log.Debug($"Parsing TrainData!");
				// If parsing or reference restoring fails, the error is logged, TrainData is left
				// null and the constructor treats that as a new player.
				TrainData = JsonUtility.FromJson<TrainData>(text);
				Log.Debug($"Fixing references in TrainData!");
				RestoreReferencesInTrainData(TrainData);
				Log.Debug($"TrainData restored!");
			}
			catch (Exception ex)
			{
				Log.Error($"Can't deserialize TrainData! {ex}");
				TrainData = null;
			}
		}

		public void SaveModel()
		{
			// JsonUtility writes public and serializable fields. Unity object references such as
			// the asset definitions are rebuilt from AssetId on load.
			var text = JsonUtility.ToJson(TrainData);
			PlayerPrefs.SetString(PLAYER_PREFS_TRAIN_MODEL_KEY, text);
			Log.Debug($"TrainData saved!");
		}
	}

	[Serializable]
	public class UpgradeData
    {
		public StatType Type;
		public int UpgradeLevel;
		public List<ArticleVO> NextUpgradePrice;

		/// <summary>
		/// Not serialized, so it is supplied by the constructor or by SetMainDefinition after
		/// loading.
		/// </summary>
		private MainDefinition _definition;

		public UpgradeData(StatType statType, MainDefinition definition)
        {
			Type = statType;
			_definition = definition;
        }

		public void SetMainDefinition(MainDefinition definition)
        {
			_definition = definition;
        }

		/// <summary>
		/// The bonus scales linearly with UpgradeLevel. Example: level 3 with UpgradeSpeed 2 gives
		/// 6 speed.
		/// </summary>
		public int GetValue()
        {
			switch(Type)
            {
				case StatType.Speed:
					return UpgradeLevel * _definition.UpgradeSpeed;
				case StatType.Durability:
					return UpgradeLevel * _definition.UpgradeDurability;
				case StatType.CargoBonus:
					return UpgradeLevel * _definition.UpgradeCargo;
				default:
					return 0;
            }
        }
    }
}
