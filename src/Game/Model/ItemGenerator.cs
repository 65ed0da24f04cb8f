/*
 * Builds random locomotive and wagon items for a level. A weighted draw picks a rarity. The rarity
 * then sets how many stats to roll and which percentile band of the level's min–max ranges they
 * fall in. Stats are sorted by type before an Item is made. Every matched locomotive rarity rolls
 * Power and picks its look from that value. Wagons roll cargo capacities and pick their look from
 * the first cargo type drawn. All randomness comes from UnityEngine.Random.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Game.Model.Player;
using Game.Model.Shop;
using UnityEngine;

namespace Game.Model
{
	public class ItemGenerator
	{
		/// <summary>
		/// Weights for the rarity draw, read in RarityType value order. These five sum to 100, so
		/// each weight is a percentage.
		/// </summary>
		public List<int> WagonRarityChances = new List<int>()
		{
			40,
			30, 
			20,
			7,
			3
		};
		/// <summary>
		/// Same default weights for locomotives; the generate methods take whichever list the
		/// caller passes in.
		/// </summary>
		public List<int> LocomotiveRarityChances = new List<int>()
		{
			40,
			30, 
			20,
			7,
			3
		};
		/// <summary>
		/// Secondary locomotive stats. Rare draws one distinct type from here, and higher rarities
		/// draw two.
		/// </summary>
		private static List<StatType> _locomotiveRareStatTypes = new List<StatType>()
		{
			StatType.Speed,
			StatType.Durability,
			StatType.DurabilityLoss
		};
		/// <summary>
		/// Cargo-specific bonus stats, rolled only for Epic (one) and Legendary (two or three)
		/// locomotives.
		/// </summary>
		private static List<StatType> _locomotiveCargoBonusStatTypes = new List<StatType>()
		{
			StatType.CargoWood,
			StatType.CargoCoal,
			StatType.CargoSteel,
			StatType.CargoOil,
			StatType.CargoGoods
		};
		private static List<StatType> _wagonCargoStatTypes = new List<StatType>()
		{
			StatType.CargoWood,
			StatType.CargoCoal,
			StatType.CargoSteel,
			StatType.CargoOil,
			StatType.CargoGoods
		};

		private Definitions _definitions;
		
		public ItemGenerator(Definitions definitions)
		{
			_definitions = definitions;
		}

		public Item GenerateLocomotive(int level, List<int> rarityChances)
		{
			// The drawn bucket index is cast straight to RarityType, so the chance list must line
			// up with the enum values.
			var rarityType = (RarityType) GetRandomValue(rarityChances);
			var definition = _definitions.GetLocomotiveDefinition(level);
			StatData statPower = null;
			List<StatData> stats = new List<StatData>();
			
			// Higher rarities raise the floor of the percentile band and add more stats. For
			// example, Rare rolls Power in the 10–80% band plus one secondary stat.
			switch (rarityType)
			{
				case RarityType.Common:
					statPower = GenerateLocomotiveStatValue(stats, StatType.Power, 0.0f, 0.6f, definition);
					break;

				case RarityType.Rare:
					statPower = GenerateLocomotiveStatValue(stats, StatType.Power, 0.1f, 0.8f, definition);
					GenerateRandomStatValue(stats, _locomotiveRareStatTypes, 1, 0.1f, 0.8f, definition);
					break;

				case RarityType.Unique:
					statPower = GenerateLocomotiveStatValue(stats, StatType.Power, 0.2f, 0.8f, definition);
					GenerateRandomStatValue(stats, _locomotiveRareStatTypes, 2, 0.2f, 0.8f, definition);
					break;

				case RarityType.Epic:
					statPower = GenerateLocomotiveStatValue(stats, StatType.Power, 0.3f, 1f, definition);
					GenerateRandomStatValue(stats, _locomotiveRareStatTypes, 2, 0.3f, 1f, definition);
					GenerateRandomStatValue(stats, _locomotiveCargoBonusStatTypes, 1, 0.3f, 1f, definition);
					break;

				case RarityType.Legendary:
					statPower = GenerateLocomotiveStatValue(stats, StatType.Power, 0.5f, 1f, definition);
					GenerateRandomStatValue(stats, _locomotiveRareStatTypes, 2, 0.5f, 1f, definition);
					// Random.Range with ints excludes the upper bound, so this gives 2 or 3.
					int statCount = UnityEngine.Random.Range(2, 4);
					GenerateRandomStatValue(stats, _locomotiveCargoBonusStatTypes, statCount, 0.5f, 1f, definition);
					break;
			}

			// statPower stays null only when the drawn rarity matches no case.
			if (statPower == null)
			{
				Log.Warning("Can't generate locomotive! No power generated!");
				return null;
			}
			
			// The asset is chosen from the rolled power value, so Power must be generated before
			// this point.
			var assetDef = _definitions.GetRandomLocomotiveAssetDefinition(statPower.Value);
			
			// Stats are stored ordered by StatType value, whatever order they were rolled in.
			stats.Sort((x, y) => x.Type.CompareTo(y.Type));
			return new Item(rarityType, stats, assetDef.Id) {LocoDef = assetDef };
		}
		
		public Item GenerateWagon(int level, List<int> rarityChances)
		{
			var rarityType = (RarityType) GetRandomValue(rarityChances);
			var definition = _definitions.GetWagonDefinition(level);
			
			List<StatData> stats = new List<StatData>();

			// Wagons only get cargo capacity stats, each a distinct cargo type, and the count
			// grows from one to three with rarity.
			switch (rarityType)
			{
				case RarityType.Common:
					GenerateRandomWagonStatValue(stats, _wagonCargoStatTypes, 1, 0.0f, 0.6f, definition);
					break;

				case RarityType.Rare: 
					GenerateRandomWagonStatValue(stats, _wagonCargoStatTypes, 1, 0.1f, 0.8f, definition);
					break;

				case RarityType.Unique:
					GenerateRandomWagonStatValue(stats, _wagonCargoStatTypes, 2, 0.2f, 0.8f, definition);
					break;

				case RarityType.Epic:
					GenerateRandomWagonStatValue(stats, _wagonCargoStatTypes, 2, 0.3f, 1f, definition);
					break;

				case RarityType.Legendary:
					GenerateRandomWagonStatValue(stats, _wagonCargoStatTypes, 3, 0.5f, 1f, definition);
					break;
			}
			
			// stats[0] is still the first cargo type drawn, because sorting happens afterwards.
			// Every case adds at least one stat, which this index relies on.
			var assetDef = _definitions.GetRandomWagonAssetDefinition(stats[0].Type.ToCargoType());
			
			stats.Sort((x, y) => x.Type.CompareTo(y.Type));
			return new Item(rarityType, stats, assetDef.Id) { WagonDef = assetDef };
		}

		/// <summary>
		/// Draws statCount distinct types without replacement from a copy of statTypes, leaving the
		/// static list intact. statCount must not exceed the list size.
		/// </summary>
		private void GenerateRandomStatValue(List<StatData> stats, List<StatType> statTypes, int statCount, float percentilFrom, float percentilTo, LocomotiveDefinition definition)
		{
			List<StatType> availableStatTypes = new List<StatType>(statTypes);

			for (int i = 0; i < statCount; i++)
			{
				var index = UnityEngine.Random.Range(0, availableStatTypes.Count);
				var statType = availableStatTypes[index];
				GenerateLocomotiveStatValue(stats, statType, percentilFrom, percentilTo, definition);
				availableStatTypes.Remove(statType);
			}
		}
		
		/// <summary>
		/// Rolls one locomotive stat from the definition's range for that type, appends it to stats
		/// and returns it. A type with no case yields null and adds nothing.
		/// </summary>
		private StatData GenerateLocomotiveStatValue(List<StatData> stats, StatType statType, float percentilFrom, float percentilTo, LocomotiveDefinition definition)
		{
			StatData stat = null;
			
			switch (statType)
			{
				case StatType.Power:
					stat = new StatData(statType, GetRandomFromInterval(definition.PowerMin, definition.PowerMax, percentilFrom, percentilTo));
					break;
				case StatType.Speed:
					stat = new StatData(statType, GetRandomFromInterval(definition.SpeedMin, definition.SpeedMax, percentilFrom, percentilTo));
					break;
				case StatType.Durability:
					stat = new StatData(statType, GetRandomFromInterval(definition.DurabilityMin, definition.DurabilityMax, percentilFrom, percentilTo));
					break;
				case StatType.DurabilityLoss:
					// The band is mirrored, so Legendary's 0.5–1 becomes 0–0.5 of the range and
					// higher rarities give smaller durability loss values.
					stat = new StatData(statType, GetRandomFromInterval(definition.DurabilityLossMin, definition.DurabilityLossMax, 1-percentilTo, 1-percentilFrom));
					break;
				case StatType.CargoBonus:
				case StatType.CargoWood:
				case StatType.CargoCoal:
				case StatType.CargoSteel:
				case StatType.CargoOil:
				case StatType.CargoGoods:
					// Every cargo type, including the generic CargoBonus, shares one bonus range.
					stat = new StatData(statType, GetRandomFromInterval(definition.CargoBonusMin, definition.CargoBonusMax, percentilFrom, percentilTo));
					break;
			}
			
			if (stat != null)
			{
				stats.Add(stat);
			}

			return stat;
		}

		/// <summary>
		/// Narrows [min, max] to a percentile band and returns a random int in it. For example, min
		/// 100, max 200 and band 0.1–0.8 give newMin 110 and newMax 180. The +1 makes 180
		/// reachable, because int Random.Range excludes its upper bound.
		/// </summary>
		private int GetRandomFromInterval(int min, int max, float percentilFrom = 0.0f, float percentilTo = 1.0f)
		{
			var newMin = min + Mathf.RoundToInt((max - min) * percentilFrom);
			var newMax = min + Mathf.RoundToInt((max - min) * percentilTo);
			
			return UnityEngine.Random.Range(newMin, newMax + 1);
		}
		
		/// <summary>
		/// Wagon counterpart of GenerateRandomStatValue, with the same draw without replacement and
		/// the same limit on statCount.
		/// </summary>
		private void GenerateRandomWagonStatValue(List<StatData> stats, List<StatType> statTypes, int statCount, float percentilFrom, float percentilTo, WagonDefinition definition)
		{
			List<StatType> availableStatTypes = new List<StatType>(statTypes);

			for (int i = 0; i < statCount; i++)
			{
				var index = UnityEngine.Random.Range(0, availableStatTypes.Count);
				var statType = availableStatTypes[index];
				GenerateWagonStatValue(stats, statType, percentilFrom, percentilTo, definition);
				availableStatTypes.Remove(statType);
			}
		}
		
		/// <summary>
		/// Adds a capacity stat rolled from the wagon cargo range; non-cargo types are ignored.
		/// </summary>
		private void GenerateWagonStatValue(List<StatData> stats, StatType statType, float percentilFrom, float percentilTo, WagonDefinition definition)
		{
			switch (statType)
			{
				case StatType.CargoCoal:
				case StatType.CargoGoods:
				case StatType.CargoOil:
				case StatType.CargoSteel:
				case StatType.CargoWood:
					var cargoAmount = GetRandomFromInterval(definition.WagonCargoMin, definition.WagonCargoMax, percentilFrom, percentilTo);
					stats.Add(new StatData(statType, cargoAmount));
					break;
			}
		}


		/// <summary>
		/// Weighted pick that returns a bucket index: the loop adds weights until the running total
		/// reaches the target. With 40,30,20,7,3, a target of 45 passes 40, stops at 70 and returns
		/// 1. The i + 1 &lt; Count check caps the result at the last index.
		/// </summary>
		private int GetRandomValue(List<int> values)
		{ 
			var sum = values.Sum();
			// The target runs from 1 to the sum, so each bucket comes at its weight out of the sum.
			var targetValue = UnityEngine.Random.Range(1, sum+1);
			
			int i = 0;
			for (var amount = values[i]; i + 1 < values.Count && targetValue > amount; amount += values[i + 1], i++)
			{
			}

			return i;
		}
	}
	
	/// <summary>
	/// Serializable pair of a stat type and its integer value, as stored on items.
	/// </summary>
	[Serializable]
	public class StatData
	{
		public StatType Type;
		public int Value;
		
		public StatData(StatType type, int value)
		{
			this.Type = type;
			this.Value = value;
		}
	}

	public static class StatTypeExtensions
	{
		public static CargoType ToCargoType(this StatType statType)
		{
			// Depends on the five cargo StatType values starting at CargoWood, in the same order as
			// their CargoType counterparts.
			return (CargoType) ( (int) statType - (int) StatType.CargoWood );
		}
	}
}
