/*
 * Loads the game's balance tables from CSV text assets once, at construction, and answers lookups
 * against them by level, id, store product id, weekday or offer type. Each table becomes a list of
 * the row classes declared below. Lookups scan those lists linearly, and only the two asset
 * lookups memoize their hits in dictionaries. Most lookups return null when no row matches, while
 * the random asset pickers fall back to the first row and the config int reader returns -1. The
 * row classes hold no logic beyond a few small derived values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sinbad;
using UnityEngine;

namespace Game.Model
{
    public class Definitions
    {
        /// <summary>
        /// Row lists, one per CSV file; a list stays null if its file could not be loaded.
        /// </summary>
        List<MainDefinition> _mains;
        List<LocomotiveDefinition> _locomotives;
        List<WagonDefinition> _wagons;

        List<LocoStatsCapDefinition> _locoStatsCap;

        List<LocomotiveAssetDefinition> _locomotiveAssets;
        List<WagonAssetDefinition> _wagonAssets;

        List<PriceDefinition> _locomotivePrices;
        List<PriceDefinition> _wagonPrices;

        List<GemShopDefinition> _gemShop;

        List<SpecialOfferDefinition> _specialOffer;
        List<SpecialOfferGemDefinition> _specialOfferGem;
        List<SpecialOfferLocoDefinition> _specialOfferLoco;
        List<SpecialOfferConfigDefinition> _specialOfferConfig;

        /// <summary>
        /// Memoize successful asset lookups by id; ids that are not found are never cached, so a
        /// miss searches the list again on every call.
        /// </summary>
        private Dictionary<int, LocomotiveAssetDefinition> _locoAssetCache = new Dictionary<int, LocomotiveAssetDefinition>();
        private Dictionary<int, WagonAssetDefinition> _wagonAssetCache = new Dictionary<int, WagonAssetDefinition>();

        /// <summary>
        /// Reads all thirteen tables eagerly, so a missing or malformed file is reported at
        /// construction rather than at the first lookup.
        /// </summary>
        public Definitions()
        {
            _mains = LoadDefinitionFile<MainDefinition>("main");
            _locomotives = LoadDefinitionFile<LocomotiveDefinition>("locomotives");
            _wagons = LoadDefinitionFile<WagonDefinition>("wagons");

            _locoStatsCap = LoadDefinitionFile<LocoStatsCapDefinition>("loco_stats_cap");

            _locomotiveAssets = LoadDefinitionFile<LocomotiveAssetDefinition>("locomotive_assets");
            _wagonAssets = LoadDefinitionFile<WagonAssetDefinition>("wagon_assets");

            _locomotivePrices = LoadDefinitionFile<PriceDefinition>("locomotive_prices");
            _wagonPrices = LoadDefinitionFile<PriceDefinition>("wagon_prices");

            _gemShop = LoadDefinitionFile<GemShopDefinition>("gem_shop");

            _specialOffer = LoadDefinitionFile<SpecialOfferDefinition>("special_offer");
            _specialOfferGem = LoadDefinitionFile<SpecialOfferGemDefinition>("special_offer_gem");
            _specialOfferLoco = LoadDefinitionFile<SpecialOfferLocoDefinition>("special_offer_loco");
            _specialOfferConfig = LoadDefinitionFile<SpecialOfferConfigDefinition>("special_offer_config");
        }

        /// <summary>
        /// Reads the TextAsset at Definitions/&lt;fileName&gt; under a Resources folder and parses
        /// its text into rows of T; T needs a parameterless constructor so each row can be created.
        /// </summary>
        private List<T> LoadDefinitionFile<T>(string fileName) where T : class, new()
        {
            try
            {
                return CsvUtil.LoadObjects<T>(new StringReader(Resources.Load<TextAsset>("Definitions/" + fileName).text), true
                );
            }
            catch (Exception e)
            {
                // A missing asset (Resources.Load gives null, so reading .text throws) or a parse
                // error ends up here, and the caller receives null instead of an exception.
                Log.Error($"Can't load definition file {fileName}! error={e}");
                return null;
            }
            finally
            {
                // Runs in finally, so this message is written after a failed load as well as after
                // a successful one.
                Log.Debug($"Definition file {fileName} loaded!");
            }
        }

        /// <summary>
        /// Returns the first row whose Level equals level, or null when none does; the other
        /// per-level getters below work the same way.
        /// </summary>
        public MainDefinition GetMainDefinition(int level)
        {
            return _mains.Find(x => x.Level == level);
        }

        public LocomotiveDefinition GetLocomotiveDefinition(int level)
        {
            return _locomotives.Find(x => x.Level == level);
        }

        public WagonDefinition GetWagonDefinition(int level)
        {
            return _wagons.Find(x => x.Level == level);
        }

        public PriceDefinition GetLocomotivePriceDefinition(int level)
        {
            return _locomotivePrices.Find(x => x.Level == level);
        }

        public PriceDefinition GetWagonPriceDefinition(int level)
        {
            return _wagonPrices.Find(x => x.Level == level);
        }

        /// <summary>
        /// Checks the cache first and scans the list only on a miss; a found row is stored under
        /// its own Id, which equals the requested id.
        /// </summary>
        public LocomotiveAssetDefinition GetLocomotiveAssetDefinition(int id)
        {
            if (_locoAssetCache.TryGetValue(id, out var cachedLocoAsset))
            {
                return cachedLocoAsset;
            }

            var locoAsset = _locomotiveAssets.Find(x => x.Id == id);
            
            if (locoAsset == null)
            {
                return null;
            }

            _locoAssetCache[locoAsset.Id] = locoAsset;
                
            return locoAsset;
        }

        public WagonAssetDefinition GetWagonAssetDefinition(int id)
        {
            if (_wagonAssetCache.TryGetValue(id, out var cachedWagonAsset))
            {
                return cachedWagonAsset;
            }
            
            var wagonAsset = _wagonAssets.Find(x => x.Id == id);
           
            if (wagonAsset == null)
            {
                return null;
            }
            
            _wagonAssetCache[wagonAsset.Id] = wagonAsset;
            
            return wagonAsset;
        }

        /// <summary>
        /// Picks uniformly among assets whose inclusive PowerRangeMin..PowerRangeMax contains
        /// power; for example, power 15 qualifies for ranges 10-20 and 15-30 but not 16-30.
        /// </summary>
        public LocomotiveAssetDefinition GetRandomLocomotiveAssetDefinition(int power)
        {
            var assetDefinitions = _locomotiveAssets.Where(x => power >= x.PowerRangeMin && power <= x.PowerRangeMax).ToList();
            if (assetDefinitions.Count == 0)
            {
                Log.Warning($"No train was found for power {power}!");
                // When no range fits, the first row of the table is returned after a warning,
                // never null.
                return _locomotiveAssets[0];
            }

            // The int overload of Random.Range excludes its upper bound, so the index is always a
            // valid position in the filtered list.
            var index = UnityEngine.Random.Range(0, assetDefinitions.Count);
            return assetDefinitions[index];
        }

        public WagonAssetDefinition GetRandomWagonAssetDefinition(CargoType cargoType)
        {
            // Wagon asset rows store the cargo kind as the enum's integer value in Material, so
            // the enum is cast before comparing.
            var cargoTypeInt = (int)cargoType;
            
            var assetDefinitions = _wagonAssets.Where(x => cargoTypeInt == x.Material).ToList();
            if (assetDefinitions.Count == 0)
            {
                Log.Warning($"No wagon was found for cargo type {cargoType}!");
                // Same fallback as for locomotives: with no matching Material, the first wagon
                // asset is returned.
                return _wagonAssets[0];
            }

            var index = UnityEngine.Random.Range(0, assetDefinitions.Count);
            return assetDefinitions[index];
        }

        public int GetMaxLevel()
        {
            // The highest Level in the main table; LINQ Max throws InvalidOperationException if
            // that table is empty.
            return _mains.Max(x => x.Level);
        }

        public GemShopDefinition GetGemShopDefinition(int id)
        {
            return _gemShop.FirstOrDefault(x => x.Id == id);
        }

        public GemShopDefinition GetGemShopDefinitionByStoreId(string storeId)
        {
            // Exact, case-sensitive match on the store product id; null when no crate has it.
            return _gemShop.FirstOrDefault(x => x.StoreProductId == storeId);
        }

        public SpecialOfferDefinition GetSpecialOfferDefinition(DayOfWeek dayOfWeek)
        {
            // Matches on the converted SystemDayOfWeek, not on the raw DayOfWeek column.
            return _specialOffer.FirstOrDefault(x => x.SystemDayOfWeek == dayOfWeek);
        }

        public SpecialOfferDefinition GetSpecialOfferDefinition(SpecialOfferDefinition.SpecialOfferType type)
        {
            // Compares the lazily parsed enum, so rows whose OfferType text names no member match
            // only None.
            return _specialOffer.FirstOrDefault(x => x.GetSpecialOfferType() == type);
        }

        public List<SpecialOfferGemDefinition> GetSpecialOfferGemDefinitions()
        {
            // Returns the internal list itself, so any change a caller makes is seen by every
            // later lookup.
            return _specialOfferGem;
        }

        public SpecialOfferGemDefinition GetSpecialOfferGemDefinitionByStoreId(string storeId)
        {
            return _specialOfferGem.FirstOrDefault(x => x.StoreProductId == storeId);
        }

        public string GetSpecialOfferConfigDefinitionString(string id)
        {
            // Null when the id is absent; the null-conditional keeps a missing row from throwing.
            return _specialOfferConfig.FirstOrDefault(x => x.Id == id)?.Value;
        }

        /// <summary>
        /// Returns -1, after logging an error, both when the id is missing and when its Value is
        /// not an integer, so a stored value of -1 cannot be told apart from a failure.
        /// </summary>
        public int GetSpecialOfferConfigDefinitionInt(string id)
        {
            var value = _specialOfferConfig.FirstOrDefault(x => x.Id == id);

            if (value == null)
            {
                Log.Error($"Special offer config definition {id} not found!");
                return -1;
            }
            
            if (!Int32.TryParse(value.Value, out var res))
            {
                Log.Error($"Cannot convert to int special offer config definition {id}!");
                return -1;
            }

            return res;
        }

        public SpecialOfferLocoDefinition GetSpecialOfferLocoDefinition(int level)
        {
            // Returns the first row whose inclusive LevelMin..LevelMax band contains level; for
            // level 5, a 1-5 row listed before a 5-10 row wins.
            return _specialOfferLoco.FirstOrDefault(x => x.LevelMin <= level && x.LevelMax >= level);
        }

        public LocoStatsCapDefinition GetLocoStatsCapDefinition()
        {
            // Only the first row is ever used; First throws InvalidOperationException on an empty
            // table.
            return _locoStatsCap.First();
        }
    }

    /// <summary>
    /// One purchasable gem crate row, looked up by Id or by store product id.
    /// </summary>
    public class GemShopDefinition
    {
        public int Id;
        public string CrateName;
        public string StoreProductId;
        public float PriceUSD;
        public int GemAmount;

        /// <summary>
        /// Rows whose product id is the reserved value VIDEO are flagged as video offers.
        /// </summary>
        public bool IsVideoOffer => StoreProductId == "VIDEO";
    }

    /// <summary>
    /// Single-row table of stat caps for locomotives, read through GetLocoStatsCapDefinition.
    /// </summary>
    public class LocoStatsCapDefinition
    {
        public int Power;
        public int Durability;
        public int CargoBonus;
        public int Speed;
        public int DurabilityLoss;
    }

    /// <summary>
    /// Visual asset row for a locomotive; GetRandomLocomotiveAssetDefinition chooses among rows by
    /// their power range.
    /// </summary>
    public class LocomotiveAssetDefinition
    {
        public int Id;
        public string Name;
        public string AssetName;
        public int PowerRangeMin;
        public int PowerRangeMax;
        public int Era;
    }

    /// <summary>
    /// Per-level minimum and maximum bounds for each locomotive stat, looked up by Level.
    /// </summary>
    public class LocomotiveDefinition
    {
        public int Level;
        public int PowerMin;
        public int PowerMax;
        public int DurabilityMin;
        public int DurabilityMax;
        public int CargoBonusMin;
        public int CargoBonusMax;
        public int SpeedMin;
        public int SpeedMax;
        public int DurabilityLossMin;
        public int DurabilityLossMax;
    }

    public class MainDefinition
    {
        public int Level;
        public int Power;
        public int Speed;
        public int Durability;
        public int Cargo;
        public int UpgradeSpeed;
        public int UpgradeSpeedPrice;
        public int UpgradeSpeedCount;
        public int UpgradeDurability;
        public int UpgradeDurabilityPrice;
        public int UpgradeDurabilityCount;
        public int UpgradeCargo;
        public int UpgradeCargoPrice;
        public int UpgradeCargoCount;
        public int Distance;
        public int DurabilityLoss;
    }

    public class PriceDefinition
    {
        public int Level;
        public int Price;
    }

    /// <summary>
    /// Key/value rows; the constants are the Id keys passed to the config getters.
    /// </summary>
    public class SpecialOfferConfigDefinition
    {
        public const string LOCO_STORE_PRODUCT_ID = "LocoStoreProductId";
        public const string WAGON_STORE_PRODUCT_ID = "WagonStoreProductId";
        public const string WAGON_BEST_ATTRIBUTE_ADDITION = "WagonBestAttributeAddition";
        public const string BOOST_STORE_PRODUCT_ID = "BoostStoreProductId";
        
        public string Id;
        public string Value;
    }

    public class SpecialOfferDefinition
    {
        /// <summary>
        /// Caches the parsed OfferType; Uninitialized (-1) marks it as not yet parsed, because None
        /// is itself a valid result.
        /// </summary>
        private SpecialOfferType _offerTypeEnum = SpecialOfferType.Uninitialized;

        public int DayOfWeek;
        public string OfferType;
        public int GenerateAtHour;
        public int DurationInHours;

        /// <summary>
        /// Converts the table's Monday-first numbering to System.DayOfWeek, which counts from
        /// Sunday = 0: 0 becomes Monday (1), 5 becomes Saturday (6), and 6 wraps to Sunday (0).
        /// </summary>
        public System.DayOfWeek SystemDayOfWeek => DayOfWeek == 6 ? System.DayOfWeek.Sunday : (System.DayOfWeek)(DayOfWeek + 1);

        /// <summary>
        /// Parses OfferType once by exact, case-sensitive comparison with each enum member name,
        /// then returns the cached value on later calls.
        /// </summary>
        public SpecialOfferType GetSpecialOfferType()
        {
            if (_offerTypeEnum == SpecialOfferType.Uninitialized)
            {
                // Set before the loop so that an unmatched name leaves None rather than
                // Uninitialized, and the scan is not repeated.
                _offerTypeEnum = SpecialOfferType.None;
                foreach (var val in Enum.GetValues(typeof(SpecialOfferType)))
                {
                    if (Enum.GetName(typeof(SpecialOfferType), val) == OfferType)
                    {
                        _offerTypeEnum = (SpecialOfferType)val;
                        break;
                    }
                }
            }

            return _offerTypeEnum;
        }

        public enum SpecialOfferType
        {
            None,
            Gems,
            Locomotive,
            Wagons,
            Boosts,
            
            /// <summary>
            /// A sentinel placed outside the 0-based values so it never collides with a real offer
            /// type.
            /// </summary>
            Uninitialized = -1
        }
    }

    public class SpecialOfferGemDefinition
    {
        public int Id;
        public string Title;
        public string Sprite;
        public int RewardBaseAmount;
        public int RewardExtraAmount;
        public string StoreProductId;
        public string BadgeText;
    }

    public class SpecialOfferLocoDefinition
    {
        public int LevelMin;
        public int LevelMax;
        public int Power;
        public int Durability;
        public int DurabilityLoss;
        public int Speed;
        public int CargoBonus;

        /// <summary>
        /// Returns the field named by statType; any other stat type, such as a cargo stat, yields
        /// 0.
        /// </summary>
        public int GetStat(StatType statType)
        {
            switch (statType)
            {
                case StatType.Power:
                    return Power;
                case StatType.Speed:
                    return Speed;
                case StatType.Durability:
                    return Durability;
                case StatType.DurabilityLoss:
                    return DurabilityLoss;
                case StatType.CargoBonus:
                    return CargoBonus;
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// Material holds the CargoType integer that GetRandomWagonAssetDefinition matches against.
    /// </summary>
    public class WagonAssetDefinition
    {
        public int Id;
        public string Name;
        public string AssetName;
        public int Material;
    }

    /// <summary>
    /// Per-level bounds on wagon cargo, looked up by Level.
    /// </summary>
    public class WagonDefinition
    {
        public int Level;
        public int WagonCargoMin;
        public int WagonCargoMax;
    }
}
