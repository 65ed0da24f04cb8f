using System;
using System.Collections.Generic;

namespace Game.Model.Player
{
	/// <summary>
	/// Serialized warehouse state. Serialize must run before saving and Deserialize after loading,
	/// because DateTime fields are saved only through their tick copies.
	/// </summary>
	public class WarehouseData
	{
		public List<double> CargoAmounts;
		public double CurrentDurability;
		public double CurrentDistance;

		public DateTime LastSimulatedSecond;
		public long LastSimulatedSecondTicks;

		public List<Item> Locomotives;
		public List<Item> Wagons;
		public List<ArticleVO> NextLocomotivePrice;
		public List<ArticleVO> NextWagonPrice;

		public List<BoostData> Boosts;

		public DateTime NextVideoRewardTime;
		public long NextVideoRewardTimeTicks;

		public bool ConfirmGemPayments; // Показывать ли окно с подтверждением покупок за гемы
		public bool MusicEnabled;       // Включена ли музыка
		public bool SoundEnabled;       // Включены ли звуки

		/// <summary>
		/// Здесь мы ковертируем DateTime в long, так как Unity Json не умеет сериализовывать
		/// </summary>
		public void Serialize()
		{
			LastSimulatedSecondTicks = LastSimulatedSecond.Ticks;
			NextVideoRewardTimeTicks = NextVideoRewardTime.Ticks;
			// Boosts keep their own DateTime fields and convert them in the same way.
			foreach (var boost in Boosts)
			{
				boost.Serialize();
			}
		}

		public void SortLocos()
        {
			// Sorted in descending order of score, so the best locomotive comes first.
			if (Locomotives.Count > 1)
				Locomotives.Sort((x, y) => y.LocoScore.CompareTo(x.LocoScore));
		}

		public void SortWagons()
        {
			if (Wagons.Count > 1)
				Wagons.Sort((x, y) => y.WagonScore.CompareTo(x.WagonScore));
			
		}

		/// <summary>
		/// Здесь мы ковертируем long в DateTime, так как Unity Json не умеет сериализовывать
		/// И деимся полями asset definitions for Unity references.
		/// </summary>
		public void Deserialize(Definitions definitions)
		{
			// Asset references are rebuilt before sorting because LocoScore and WagonScore may
			// depend on them.
			foreach (var item in Locomotives)
			{
				item.LocoDef = definitions.GetLocomotiveAssetDefinition(item.AssetId);
				if(item.LocoDef == null)
                {
					var power = item.Stats.Find((x) => x.Type == StatType.Power);
					item.LocoDef = definitions.GetRandomLocomotiveAssetDefinition(power.Value);
					item.AssetId = item.LocoDef.Id;
				}
			}
			SortLocos();
			foreach (var item in Wagons)
			{
				item.WagonDef = definitions.GetWagonAssetDefinition(item.AssetId);
				if(item.WagonDef == null)
                {
					item.WagonDef = definitions.GetRandomWagonAssetDefinition(item.Stats[0].Type.ToCargoType());
					item.AssetId = item.WagonDef.Id;
				}
			}
			SortWagons();
			// Ticks are read back as UTC, so the times must have been UTC when saved.
			LastSimulatedSecond = new DateTime(LastSimulatedSecondTicks, DateTimeKind.Utc);
			NextVideoRewardTime = new DateTime(NextVideoRewardTimeTicks, DateTimeKind.Utc);
			foreach (var boost in Boosts)
			{
				boost.Deserialize();
			}
		}

		public WarehouseData()
		{
			// Six cargo slots, all starting at zero.
			CargoAmounts = new List<double>(6) { 0, 0, 0, 0, 0, 0 };
			Locomotives = new List<Item>();
			Wagons = new List<Item>();
			Boosts = new List<BoostData>();
			ConfirmGemPayments = true;
			MusicEnabled = true;
			SoundEnabled = true;
		}
	}
}
