/*
 * Persisted shop state with at most one special offer. Its DateTime fields are mirrored into Ticks
 * fields. Serialize copies the times to ticks before saving, and Deserialize rebuilds UTC times
 * from the ticks after loading. ShopData only forwards both calls to its offer and does nothing
 * when there is none.
 */
using System;
using System.Collections.Generic;
using Game.Model.Player;
using UnityEngine;

namespace Game.Model.Shop
{
    [System.Serializable]
    public class ShopData
    {
        public SpecialOfferData SpecialOffer;

        public void Serialize()
        {
            SpecialOffer?.Serialize();
        }
        
        public void Deserialize()
        {
            SpecialOffer?.Deserialize();
        }
    }
    
    [Serializable]
    public class SpecialOfferData
    {
        public SpecialOfferDefinition.SpecialOfferType Type;

        public long CreateAtTicks;
        public DateTime CreatedAt;

        public long ExpireAtTicks;
        public DateTime ExpireAt;

        public Item Locomotive;
        
        public void Serialize()
        {
            CreateAtTicks = CreatedAt.Ticks;
            ExpireAtTicks = ExpireAt.Ticks;
        }

        public void Deserialize()
        {
            CreatedAt = new DateTime(CreateAtTicks, DateTimeKind.Utc);
            ExpireAt = new DateTime(ExpireAtTicks, DateTimeKind.Utc);
        }
        
        /// <summary>
        /// Starts empty so a new offer always has a list to fill.
        /// </summary>
        public List<Item> Wagons = new List<Item>();
    }
}
