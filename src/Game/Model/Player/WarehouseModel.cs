using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Model.Player
{
	/// <summary>
	/// Player warehouse state that advances in real time and persists as JSON in PlayerPrefs under
	/// one key.
	/// </summary>
	public class WarehouseModel : ModelBase
	{
		public WarehouseData WarehouseData;
		
		/// <summary>
		/// Five rarity weights per list, passed to the item generator. Each list sums to 100, e.g.
		/// 60+23+11+5+1.
		/// </summary>
		public readonly List<int> WagonCrateRarityChances;
		public readonly List<int> GoldenCrateRarityChances;
		
		public readonly List<int> LocomotiveContainerRarityChances;
		public readonly List<int> GoldenContainerRarityChances;
		
		public bool IsNewGame;
		
		public static string PLAYER_PREFS_WAREHOUSE_MODEL_KEY = "WAREHOUSE_MODEL";
		/// <summary>
		/// Simulation steps per second. Each step lasts 1f / UpdateInterval seconds, so a value of
		/// 2 gives half-second steps.
		/// </summary>
		public static int UpdateInterval = 1;
		
		public List<double> CargoAmounts => WarehouseData.CargoAmounts;
		public double CurrentDurability => WarehouseData.CurrentDurability;
		public double CurrentDistance => WarehouseData.CurrentDistance;
		public DateTime LastSimulatedSecond => WarehouseData.LastSimulatedSecond;

		public IReadOnlyList<Item> Locomotives => WarehouseData.Locomotives;
		public IReadOnlyList<Item> Wagons => WarehouseData.Wagons;
		
		public List<ArticleVO> NextLocomotivePrice => WarehouseData.NextLocomotivePrice;
		public List<ArticleVO> NextWagonPrice => WarehouseData.NextWagonPrice;
		
		/// <summary>
		/// Example: durability 100 with DurabilityLoss 60 wears 1 per second, so 100 s plus the
		/// remaining repair boost. A DurabilityLoss of zero divides to infinity, which
		/// TimeSpan.FromSeconds rejects with an exception.
		/// </summary>
		public TimeSpan RemainingTimeInSeconds => TimeSpan.FromSeconds(CurrentDurability / (_modelContext.TrainModel.DurabilityLoss / 60f)) + RemainingDurabilityBoostTime;
			
		public TimeSpan RemainingDurabilityBoostTime => GetBoostData(BoostType.RepairCrew).GetRemainingTime(LastSimulatedSecond);
		public TimeSpan RemainingSpeedBoostTime => GetBoostData(BoostType.Navigator).GetRemainingTime(LastSimulatedSecond);
		public TimeSpan RemainingCargoBoostTime => GetBoostData(BoostType.CargoCrew).GetRemainingTime(LastSimulatedSecond);
		
		/// <summary>
		/// Saved data is loaded first. A fresh game is built only when loading leaves WarehouseData
		/// null.
		/// </summary>
		public WarehouseModel(GameModelContext modelContext) : base(modelContext)
		{
			WagonCrateRarityChances = new List<int> {60, 23, 11, 5, 1};
			GoldenCrateRarityChances = new List<int> {0, 0, 50, 35, 15};
			
			LocomotiveContainerRarityChances = new List<int> {52, 25, 13, 8, 2};
			GoldenContainerRarityChances = new List<int> {0, 0, 45, 35, 20};
			
			LoadModel();

			if (WarehouseData == null)
			{
				Init();
			}
		}

		public void Init()
		{
			WarehouseData = new WarehouseData();
			// Indices 0–4 are the five cargo types the train produces. Index 5 holds gems, which
			// is where gem packs are added.
			WarehouseData.CargoAmounts = new List<double> {500, 500, 500, 500, 500, 150};

			WarehouseData.Locomotives = new List<Item>
			{
				new Item(RarityType.Common, new List<StatData>
				{
					new StatData(StatType.Power, 1)
				}, 21),
				
				new Item(RarityType.Common, new List<StatData>
				{
					new StatData(StatType.Power, 1)
				}, 46)
			};
			
			WarehouseData.Wagons = new List<Item>
			{
				new Item(RarityType.Common, new List<StatData>
				{
					new StatData(StatType.CargoCoal, 10)
				}, 24),
				
				new Item(RarityType.Common, new List<StatData>
				{
					new StatData(StatType.CargoSteel, 10)
				}, 14),
			};

			// Deserialize runs before Reset, the same order as the load path. Reset needs
			// TrainModel to set durability and prices.
			WarehouseData.Deserialize(_modelContext.Definitions);
			Reset();
			
			IsNewGame = true;
		}

		void GeneratePackPrices()
		{
			GenerateLocoPrice();
			GenerateWagonPrice();
		}

		void GenerateLocoPrice()
		{
			var priceDefinition = _modelContext.Definitions.GetLocomotivePriceDefinition(_modelContext.TrainModel.Level);
			WarehouseData.NextLocomotivePrice = TrainModel.GetRandomUniquePrice(priceDefinition.Price, 2, 5);
		}

		void GenerateWagonPrice()
		{
			var priceDefinition = _modelContext.Definitions.GetWagonPriceDefinition(_modelContext.TrainModel.Level);
			WarehouseData.NextWagonPrice = TrainModel.GetRandomUniquePrice(priceDefinition.Price, 2, 5);
		}

		/// <summary>
		/// Ids: 0 wagon crate, 1 golden crate, 2 locomotive container, 3 golden container. Returns
		/// null when the player can't afford the pack, and nothing is charged.
		/// </summary>
		public Item BuyPack(int id)
		{
			if (!HasEnoughArticles(GetPackPrice(id)))
			{
				return null;
			}

			RemoveArticles(GetPackPrice(id));
			
			var generator = _modelContext.TrainModel.ItemGenerator;
			var trainLevel = _modelContext.TrainModel.Level;
			
			Item newItem = null;

			switch (id)
			{
				case 0:
					newItem = generator.GenerateWagon(trainLevel, WagonCrateRarityChances);
					AddWagon(newItem);
					
					// Only packs bought with cargo reroll their price after a purchase. Gem packs
					// have fixed prices.
					GenerateWagonPrice();
					break;
				
				case 1:
					newItem = generator.GenerateWagon(trainLevel, GoldenCrateRarityChances);
					AddWagon(newItem);

					break;

				case 2:
					newItem = generator.GenerateLocomotive(trainLevel, LocomotiveContainerRarityChances);
					AddLocomotive(newItem);

					GenerateLocoPrice();
					break;

				case 3:
					newItem = generator.GenerateLocomotive(trainLevel, GoldenContainerRarityChances);
					AddLocomotive(newItem);
					break;
			}
			
			return newItem;
		}
		
		public List<ArticleVO> GetPackPrice(int id)
		{
			switch (id)
			{
				case 0:
					return NextWagonPrice;
				
				case 1:
					return new List<ArticleVO> { new ArticleVO(CargoType.Gem, 50) };
				
				case 2:
					return NextLocomotivePrice;
				
				case 3:
					return new List<ArticleVO> { new ArticleVO(CargoType.Gem, 100) };
			}
			
			Log.Error($"Wrong id! id={id}");
			return null;
		}

		public void AddGemPack(GemShopDefinition gemShopDefinition)
		{
			if (gemShopDefinition.IsVideoOffer)
			{
				// A video offer starts a 1.5-hour wait before the next video reward.
				WarehouseData.NextVideoRewardTime = DateTime.UtcNow.AddHours(1.5f);
			}
			WarehouseData.CargoAmounts[(int)CargoType.Gem] += gemShopDefinition.GemAmount;
		}
		
		public void AddSpecialOfferGemPack(SpecialOfferGemDefinition specialOfferGemDefinition)
		{
			WarehouseData.CargoAmounts[(int)CargoType.Gem] += specialOfferGemDefinition.RewardBaseAmount + specialOfferGemDefinition.RewardExtraAmount;
		}

		/// <summary>
		/// One simulation step. Nothing changes once durability is at or below zero. DurabilityLoss
		/// and cargo are per-minute rates (/60) and speed is per hour (/3600). For example, speed
		/// 36 adds 0.01 distance.
		/// </summary>
		void SimulateSecond(DateTime simulatedSecond)
		{
			if (CurrentDurability <= 0)
			{
				return;
			}

			TrainModel trainModel = _modelContext.TrainModel;
			// Durability
			if (!IsBoostActive(BoostType.RepairCrew, simulatedSecond))
			{
				WarehouseData.CurrentDurability -= trainModel.DurabilityLoss / 60f;
			}
			// Cargo crew doubles cargo and the navigator doubles distance. The repair crew, above,
			// suspends wear.
			int cargoCrewMultiplier = IsBoostActive(BoostType.CargoCrew, simulatedSecond) ? 2 : 1;
			int speedMultiplier = IsBoostActive(BoostType.Navigator, simulatedSecond) ? 2 : 1;
			WarehouseData.CurrentDistance += trainModel.Speed * speedMultiplier / 3600f;
			
			// Cargo
			for (int i = 0; i < 5; i++)
			{
				CargoAmounts[i] += trainModel.GetCargo((CargoType)i) * cargoCrewMultiplier / 60f;
			}
		}

		/// <summary>
		/// Catch-up for a gap with no boost active. Progress only runs for as many seconds as
		/// durability lasts. Example: durability 10 at loss 60 lasts 10 s, so a 300 s gap yields
		/// only 10 s of travel and cargo.
		/// </summary>
		void SimulateInterpolated(int secondsCount)
		{
			var trainModel = _modelContext.TrainModel;
			// Durability calculation
			int secondsWithOptimalDurability = Mathf.RoundToInt((float) (WarehouseData.CurrentDurability / (trainModel.DurabilityLoss / 60f)));
			if (UpdateInterval != 1)
			{
				// Turns seconds into steps, e.g. 10 s at UpdateInterval 2 gives 20.
				secondsCount = Mathf.RoundToInt(secondsCount / (1f / UpdateInterval));
			}

			// Durability a boosted step left below zero gives no seconds, not a negative count.
			int secondsCountWithOptimalDurability = Math.Max(0, Math.Min(secondsCount, secondsWithOptimalDurability));
			WarehouseData.CurrentDurability -= trainModel.DurabilityLoss / 60f * secondsCountWithOptimalDurability;
			WarehouseData.CurrentDistance += trainModel.Speed / 3600f * secondsCountWithOptimalDurability;
			// Cargo
			for (int i = 0; i < 5; i++)
			{
				CargoAmounts[i] += trainModel.GetCargo((CargoType)i) / 60f * secondsCountWithOptimalDurability;
			}
		}

		/// <summary>
		/// Time spent at doubled speed comes first, for as long as the navigator boost still runs,
		/// then base speed. Example: 100 left, base 0.01/s, 1000 s of boost: 20 covered boosted, 80
		/// in 8000 s, 9000 s in all.
		/// </summary>
		public TimeSpan GetTimeToLevelUp()
		{
			double distance = _modelContext.TrainModel.NextLevelDistance - WarehouseData.CurrentDistance;
			if (distance <= 0)
			{
				return TimeSpan.Zero;
			}
			
			double baseSpeed = _modelContext.TrainModel.Speed / 3600f;
			double boostSpeed = 2 * baseSpeed;
			double boostDistance = boostSpeed * RemainingSpeedBoostTime.TotalSeconds;
			
			if (distance < boostDistance)
			{ 
				var timeInSpeedBoost = distance / boostSpeed;
				return TimeSpan.FromSeconds(timeInSpeedBoost);
			}
			
			distance -= boostDistance;
			var speedAfterCrewBoostEnded = distance / baseSpeed;
			return RemainingSpeedBoostTime + TimeSpan.FromSeconds(speedAfterCrewBoostEnded);
		}

		/// <summary>
		/// While any boost is active at the last simulated time, steps run one by one so each
		/// boost's end lands on the right step. After that, the rest up to now is done in one
		/// interpolated jump and the loop exits.
		/// </summary>
		public void Simulate()
		{
			while (ShouldSimulate())
			{
				if (!IsAnyBoostActive(WarehouseData.LastSimulatedSecond))
				{	
					DateTime now = DateTime.UtcNow;
					TimeSpan timeSinceLastSimulatedSecond = now  - LastSimulatedSecond;
					// Gaps of one second or less wait for a later call. In a longer gap the
					// fractional second is dropped, because the clock jumps to now.
					if (timeSinceLastSimulatedSecond.TotalSeconds > 1)
					{
						SimulateInterpolated((int)timeSinceLastSimulatedSecond.TotalSeconds);
						WarehouseData.LastSimulatedSecond = now;
					}

					return;
				}
				
				SimulateSecond(WarehouseData.LastSimulatedSecond);
				if (UpdateInterval != 1)
				{
					WarehouseData.LastSimulatedSecond = LastSimulatedSecond.AddSeconds(1f / UpdateInterval);
				}
				else
				{
					WarehouseData.LastSimulatedSecond = LastSimulatedSecond.AddSeconds(1f);
				}
			}
		}

		public bool ShouldSimulate()
		{
			// MinValue means no start time was recorded, so nothing is simulated.
			if (LastSimulatedSecond == DateTime.MinValue)
			{
				return false;
			}

			if (UpdateInterval != 1)
			{
				return DateTime.UtcNow >= LastSimulatedSecond.AddSeconds(1f / UpdateInterval);
			}
			
			return DateTime.UtcNow >= LastSimulatedSecond.AddSeconds(1f);
		}

		/// <summary>
		/// Starts a fresh run: the clock is set to now, durability is full, distance is zero and
		/// pack prices are new.
		/// </summary>
		public void Reset()
		{
			WarehouseData.LastSimulatedSecond = DateTime.UtcNow;
			var trainModel = _modelContext.TrainModel;
			WarehouseData.CurrentDurability = trainModel.Durability;
			WarehouseData.CurrentDistance = 0;

			GeneratePackPrices();
		}

		public double GetCargoAmount(CargoType cargo_type)
		{
			return CargoAmounts[(int) cargo_type];
		}

		/// <summary>
		/// No bounds check, so amounts can go negative. BuyPack checks HasEnoughArticles first.
		/// </summary>
		public void RemoveArticle(CargoType cargoType, int amount)
		{
			CargoAmounts[(int)cargoType] -= amount;
		}

		public void RemoveArticles(List<ArticleVO> articles)
		{
			foreach (var article in articles)
			{
				RemoveArticle(article.Id, article.Amount);
			}
		}

		/// <summary>
		/// An empty list counts as affordable.
		/// </summary>
		public bool HasEnoughArticles(List<ArticleVO> articles)
		{
			foreach (var article in articles)
			{
				if (article.Amount > GetCargoAmount(article.Id))
				{
					return false;
				}
			}

			return true;
		}

		public void RemoveWagon(Item wagon)
		{
			WarehouseData.Wagons.Remove(wagon);
		}

		public void RemoveLocomotive(Item locomotive)
		{
			WarehouseData.Locomotives.Remove(locomotive);
		}

		/// <summary>
		/// Adding re-sorts the list, so its order is kept.
		/// </summary>
		public void AddLocomotive(Item locomotive)
		{
			WarehouseData.Locomotives.Add(locomotive);
			WarehouseData.SortLocos();
		}

		public void AddWagon(Item wagon)
		{
			WarehouseData.Wagons.Add(wagon);
			WarehouseData.SortWagons();
		}

		/// <summary>
		/// Returns 0 when there are no wagons.
		/// </summary>
		public int GetBestWagonStat(StatType statType)
		{
			if (Wagons.Count == 0)
			{
				return 0;
			}
			
			return Wagons.Select(x => x.GetStatValue(statType)).Max();
		}
		
		public int GetBestLocomotiveStat(StatType statType)
		{
			if (Locomotives.Count == 0)
			{
				return 0;
			}
			
			// Lower DurabilityLoss is better, so the minimum is taken. Every other stat uses the
			// maximum.
			return statType == StatType.DurabilityLoss
				? Locomotives.Select(x => x.GetStatValue(statType)).Min()
				: Locomotives.Select(x => x.GetStatValue(statType)).Max();
		}

		public void Repair()
		{
			WarehouseData.CurrentDurability = _modelContext.TrainModel.Durability;
		}

		/// <summary>
		/// Ignored while the boost runs or before its cooldown ends. The next activation is allowed
		/// 1.5 hours after this one. The repair crew also refills durability at once.
		/// </summary>
		public void ActivateBoost(BoostType boostType)
		{
			var boost = GetBoostData(boostType);
			if (boost.IsActive(DateTime.UtcNow))
			{
				return;
			}

			if (DateTime.UtcNow < boost.NextActivationTime)
			{
				return;
			}
			
			boost.ActivationTime = DateTime.UtcNow;
			boost.NextActivationTime = boost.ActivationTime.AddHours(1.5f);
			
			if (boostType == BoostType.RepairCrew)
			{
				Repair();
			}
		}

		/// <summary>
		/// A missing boost is created and stored on first request, so callers always get an entry,
		/// and it is saved with the rest.
		/// </summary>
		public BoostData GetBoostData(BoostType boostType)
		{
			var boostData = WarehouseData.Boosts.Find(x => x.Type == boostType);
			if (boostData == null)
			{
				boostData = new BoostData(boostType);
				WarehouseData.Boosts.Add(boostData);
			}

			return boostData;
		}

		public bool IsBoostActive(BoostType boostType, DateTime time)
		{
			var boostData = GetBoostData(boostType);

			return boostData.IsActive(time);
		}

		public bool IsAnyBoostActive(DateTime time)
		{
			return IsBoostActive(BoostType.CargoCrew, time) ||
			       IsBoostActive(BoostType.RepairCrew, time) ||
			       IsBoostActive(BoostType.Navigator, time);
		}
		
		/// <summary>
		/// WarehouseData is left as it was when the key is missing or the text is empty, and null
		/// when parsing or restoring throws. The error is logged, not rethrown.
		/// </summary>
		public void LoadModel()
		{
			if (!PlayerPrefs.HasKey(PLAYER_PREFS_WAREHOUSE_MODEL_KEY))
			{
				return;
			}

			string warehouseModelJSON = PlayerPrefs.GetString(PLAYER_PREFS_WAREHOUSE_MODEL_KEY);
			if (string.IsNullOrEmpty(warehouseModelJSON))
			{
				return;
			}

			try
			{
				WarehouseData = JsonUtility.FromJson<WarehouseData>(warehouseModelJSON);
				WarehouseData.Deserialize(_modelContext.Definitions);
				Log.Debug("WarehouseData restored!");
			}
			catch (Exception e)
			{
				Log.Error($"Can't deserialize WarehouseData! {e}");
				WarehouseData = null;
			}
		}

		public void SaveModel()
		{
			// Serialize runs before ToJson, mirroring Deserialize on load.
			WarehouseData.Serialize();

			string warehouseModelJSON = JsonUtility.ToJson(WarehouseData);
			PlayerPrefs.SetString(PLAYER_PREFS_WAREHOUSE_MODEL_KEY, warehouseModelJSON);
			Log.Debug("WarehouseData saved!");
		}
	}
}
