/*
 * A serializable inventory item holding a rarity, a stat list and an asset id, with lazily
 * computed ranking scores and a stat lookup. The asset definitions are excluded from
 * serialization, so after loading IsLoco and IsWagon stay false until they are attached again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Model
{
    [Serializable]
    public class Item
    {
        public RarityType Rarity;
        public List<StatData> Stats;
        public int AssetId;

        public bool IsLoco => LocoDef != null;
        public bool IsWagon => WagonDef != null;
        
        [NonSerialized]
        public LocomotiveAssetDefinition LocoDef;
        
        [NonSerialized]
        public WagonAssetDefinition WagonDef;

        private int _wagonScore;
        public int WagonScore
        {
            get
            {
                // 0 means "not yet computed", so an item whose stats really sum to 0 is summed
                // again on every read.
                if (_wagonScore == 0)
                {
                    _wagonScore = Stats.Select(x => x.Value).Sum();
                }

                return _wagonScore;
            }
        }

        private int _locoScore;
        public int LocoScore
        {
            get
            {
                if (_locoScore == 0)
                {
                    // Power weighs ten times more than rarity; for example, power 7 with a rarity
                    // value of 2 scores 72.
                    _locoScore = Stats.Find(x => x.Type == StatType.Power).Value * 10 + (int)Rarity;
                }

                return _locoScore;
            }
        }

        public Item(RarityType rarity, List<StatData> stats, int assetId)
        {
            Rarity = rarity;
            Stats = stats;
            AssetId = assetId;
        }

        public int GetStatValue(StatType statType)
        {
            // A stat the item does not have reads as 0.
            return Stats.Find(x => x.Type == statType)?.Value ?? 0;
        }
    }
}
