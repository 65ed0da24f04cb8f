/*
 * Keeps the shop's daily special offer in PlayerPrefs. The constructor loads it, and
 * UpdateSpecialOffer drops an expired offer from an earlier day. Once the weekday's start hour has
 * passed, it creates a new offer, and SaveModel writes it back. A new offer is either one
 * locomotive or three wagons, built from the train's current and the warehouse's best stats plus
 * configured additions. Each change fires ShopSpecialOfferChangedEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Model.Shop
{
    public partial class ShopModel : ModelBase
    {
        private const string PLAYER_PREFS_SHOP_MODEL_KEY = "SHOP_MODEL";
        
        public ShopData ShopData { get; set; }
        
        public ShopModel(GameModelContext modelContext) : base(modelContext)
        {
            // Loading here means ShopData is set before any other member runs.
            LoadModel();
            
        }
        
        public void LoadModel()
        {
            ShopData = LoadModelFromPrefs<ShopData>(PLAYER_PREFS_SHOP_MODEL_KEY);
            // Must come before the lines below and any use of CreatedAt or ExpireAt, since it
            // rebuilds those DateTimes from the tick fields.
            ShopData.Deserialize();
            // LocoDef and WagonDef are not serialized, so the offer's items get them back by AssetId.
            var specialOffer = ShopData.SpecialOffer;
            if (specialOffer?.Locomotive != null)
            {
                specialOffer.Locomotive.LocoDef = _modelContext.Definitions.GetLocomotiveAssetDefinition(specialOffer.Locomotive.AssetId);
            }
            specialOffer?.Wagons?.ForEach(x => x.WagonDef = _modelContext.Definitions.GetWagonAssetDefinition(x.AssetId));
        }

        public void SaveModel()
        {
            // Refreshes the ticks from the DateTimes first, so the saved JSON holds current times.
            ShopData.Serialize();
            SaveModelToPrefs(ShopData, PLAYER_PREFS_SHOP_MODEL_KEY);
        }

        /// <summary>
        /// Example with a 12:00 start and a 6-hour duration: the offer made at 12:00 expires at
        /// 18:00 but is kept for the rest of that day, so no second one appears. The next morning
        /// at 09:00 it is cleared, and a new one is made from 12:00.
        /// </summary>
        public void UpdateSpecialOffer(DateTime localTime)
        {
            if (ShopData.SpecialOffer != null)
            {
                // Clears only when the offer has expired and the date differs from its creation
                // day, so one offer per day at most.
                if (ShopData.SpecialOffer.ExpireAt < localTime &&
                    ShopData.SpecialOffer.CreatedAt.Date != localTime.Date)
                {
                    ShopData.SpecialOffer = null;
                    _modelContext.EventAggregator.Trigger(new ShopSpecialOfferChangedEvent());
                }
            }

            if (ShopData.SpecialOffer != null)
            {
                return;
            }

            // Reached with no offer, either because none was loaded or because it was just
            // cleared.
            TryGenerateSpecialOffer(localTime);
        }

        public bool IsSpecialOfferAvailable(DateTime localTime)
        {
            // ExpireAt is inclusive, so the offer still counts at its exact expiry time.
            return ShopData.SpecialOffer != null && ShopData.SpecialOffer.ExpireAt >= localTime;
        }

        public DateTime GetSpecialOfferExpirationTime()
        {
            // Returns DateTime.MinValue when there is no offer.
            return ShopData.SpecialOffer?.ExpireAt ?? DateTime.MinValue;
        }
        private void TryGenerateSpecialOffer(DateTime localTime)
        {
            // Start hour and duration come from the definition for the current weekday.
            var definition = _modelContext.Definitions.GetSpecialOfferDefinition(localTime.DayOfWeek);
            
            var generateAt = localTime.Date + TimeSpan.FromHours(definition.GenerateAtHour);
            // Before today's start hour nothing is made. After it, CreatedAt is the start hour,
            // not the current time. For example, a 12:00 start checked at 15:00 still expires at
            // 12:00 plus the duration.
            if (generateAt > localTime)
            {
                return;
            }

            var expireAt = generateAt + TimeSpan.FromHours(definition.DurationInHours);
            
            ShopData.SpecialOffer = new SpecialOfferData()
            {
                Type = definition.GetSpecialOfferType(),
                CreatedAt = generateAt,
                ExpireAt = expireAt
            };

            // The fill methods read the offer from ShopData, so it must be assigned above first. A
            // type with no case leaves the offer without items.
            switch (definition.GetSpecialOfferType())
            {
                case SpecialOfferDefinition.SpecialOfferType.Locomotive:
                    FillSpecialOfferLocomotive();
                    break;

                case SpecialOfferDefinition.SpecialOfferType.Wagons:
                    FillSpecialOfferWagons();
                    break;
            }
            
            _modelContext.EventAggregator.Trigger(new ShopSpecialOfferChangedEvent());
        }
        
        private void FillSpecialOfferLocomotive()
        {
            var statsCap = _modelContext.Definitions.GetLocoStatsCapDefinition();
            // Base values come from the offer definition for the train's current level.
            var locoData = _modelContext.Definitions.GetSpecialOfferLocoDefinition(_modelContext.TrainModel.Level);

            // Adds the base to the higher of the train's current and the warehouse's best power,
            // then clamps to the stats cap. For example, base 20 with best 90 and cap 100 gives
            // 100.
            var power = locoData.Power + Mathf.Max(_modelContext.TrainModel.GetLocomotiveStat(StatType.Power), _modelContext.WarehouseModel.GetBestLocomotiveStat(StatType.Power));
            if (power > statsCap.Power)
            {
                power = statsCap.Power;
            }

            var locomotiveStatTypes = new List<StatType>()
            {
                StatType.Durability,
                StatType.Speed,
                StatType.DurabilityLoss
            };

            // Two random stats of the three remain.
            while (locomotiveStatTypes.Count > 2)
            {
                // Each pass removes one random entry.
                locomotiveStatTypes.RemoveAt(UnityEngine.Random.Range(0, locomotiveStatTypes.Count));    
            }

            List<CargoType> cargoTypes = new List<CargoType>()
            {
                CargoType.Wood, 
                CargoType.Coal, 
                CargoType.Steel, 
                CargoType.Oil, 
                CargoType.Goods
            };
            
            // Sorts ascending by warehouse stock, so the first three entries are the least-stocked
            // cargo types.
            cargoTypes.Sort((x, y) => (int)(_modelContext.WarehouseModel.GetCargoAmount(x) - _modelContext.WarehouseModel.GetCargoAmount(y)));

            List<StatData> stats = new List<StatData>()
            {
                new StatData(StatType.Power, power)
            };

            foreach (var statType in locomotiveStatTypes)
            {
                int statValue;
                // DurabilityLoss builds on the lower of the current and best values; the other
                // stats build on the higher.
                if (statType == StatType.DurabilityLoss)
                {
                    statValue = locoData.GetStat(statType) + Mathf.Min(_modelContext.TrainModel.GetLocomotiveStat(statType), _modelContext.WarehouseModel.GetBestLocomotiveStat(statType));
                }
                else
                {
                    statValue = locoData.GetStat(statType) + Mathf.Max(_modelContext.TrainModel.GetLocomotiveStat(statType), _modelContext.WarehouseModel.GetBestLocomotiveStat(statType));
                }
                
                stats.Add(new StatData(statType, statValue));
            }
            
            // Cargo bonuses go to the three least-stocked cargo types, each on top of the higher
            // existing bonus for that type.
            for (int i = 0; i < 3; i++)
            {
                var statType = cargoTypes[i].ToStatType();
                var statValue = locoData.CargoBonus + Mathf.Max(_modelContext.TrainModel.GetLocomotiveStat(statType), _modelContext.WarehouseModel.GetBestLocomotiveStat(statType));
                stats.Add(new StatData(statType, statValue));
            }
            
            // The look is picked from the final, capped power.
            var assetDef = _modelContext.Definitions.GetRandomLocomotiveAssetDefinition(power);
            // The offer locomotive is always Legendary.
            ShopData.SpecialOffer.Locomotive = new Item(RarityType.Legendary, stats, assetDef.Id) {LocoDef = assetDef  };
        }

        private void FillSpecialOfferWagons()
        {
            List<CargoType> warehouseCargoList = new List<CargoType>()
            {
                CargoType.Wood,
                CargoType.Coal,
                CargoType.Steel,
                CargoType.Oil,
                CargoType.Goods
            };

            // Sorts ascending by warehouse stock.
            warehouseCargoList.Sort((x, y) => (int)(_modelContext.WarehouseModel.GetCargoAmount(x) - _modelContext.WarehouseModel.GetCargoAmount(y)));

            List<CargoType> playerCargoList = new List<CargoType>()
            {
                CargoType.Wood,
                CargoType.Coal,
                CargoType.Steel,
                CargoType.Oil,
                CargoType.Goods
            };

            // Sorts ascending by the train's cargo of each type.
            playerCargoList.Sort((x, y) => _modelContext.TrainModel.GetCargo(x) - _modelContext.TrainModel.GetCargo(y));
            ShopData.SpecialOffer.Wagons ??= new List<Item>();
            // Clearing replaces any wagons an earlier fill left.
            ShopData.SpecialOffer.Wagons.Clear();
            // The first wagon targets the train's two lowest cargo types, the second its two
            // highest, and the third the warehouse's two least-stocked types.
            ShopData.SpecialOffer.Wagons.Add(GenerateWagon(playerCargoList[0].ToStatType(), playerCargoList[1].ToStatType()));
            ShopData.SpecialOffer.Wagons.Add(GenerateWagon(playerCargoList[playerCargoList.Count - 1].ToStatType(), playerCargoList[playerCargoList.Count - 2].ToStatType()));
            ShopData.SpecialOffer.Wagons.Add(GenerateWagon(warehouseCargoList[0].ToStatType(), warehouseCargoList[1].ToStatType()));
        }

        /// <summary>
        /// Builds a Legendary wagon with stat1, stat2 and a random third cargo type not among them.
        /// Each value is the configured addition plus the best value of that type in the warehouse
        /// or the train. For example, Coal and Oil leave Goods, Steel or Wood for the third; if
        /// stat1 equals stat2, four remain.
        /// </summary>
        private Item GenerateWagon(StatType stat1, StatType stat2)
        {
            var possibleStat3 = new List<StatType>()
            {
                StatType.CargoCoal,
                StatType.CargoGoods,
                StatType.CargoOil,
                StatType.CargoSteel,
                StatType.CargoWood
            };

            possibleStat3.Remove(stat1);
            possibleStat3.Remove(stat2);

            var stat3 = possibleStat3[UnityEngine.Random.Range(0, possibleStat3.Count)];
            var wagonStatAdd = _modelContext.Definitions.GetSpecialOfferConfigDefinitionInt(SpecialOfferConfigDefinition.WAGON_BEST_ATTRIBUTE_ADDITION);
            
            List<StatData> stats = new List<StatData>()
            {
                new StatData(stat1, wagonStatAdd + Mathf.Max(_modelContext.WarehouseModel.GetBestWagonStat(stat1), _modelContext.TrainModel.GetBestWagonStat(stat1))),
                new StatData(stat2, wagonStatAdd + Mathf.Max(_modelContext.WarehouseModel.GetBestWagonStat(stat2), _modelContext.TrainModel.GetBestWagonStat(stat2))), 
                new StatData(stat3, wagonStatAdd + Mathf.Max(_modelContext.WarehouseModel.GetBestWagonStat(stat3), _modelContext.TrainModel.GetBestWagonStat(stat3)))
            };

            // The look follows stat1's cargo type.
            var assetDef = _modelContext.Definitions.GetRandomWagonAssetDefinition(stat1.ToCargoType());
            return new Item(RarityType.Legendary, stats, assetDef.Id) { WagonDef = assetDef };
        }
        
        /// <summary>
        /// Sets expiry to the creation time, so IsSpecialOfferAvailable fails once that time has
        /// passed. The creation day still blocks a new offer until the date changes, and an offer
        /// must exist for this call.
        /// </summary>
        public void ExpireSpecialOffer()
        {
            ShopData.SpecialOffer.ExpireAt = ShopData.SpecialOffer.CreatedAt;
        }
    }
}
