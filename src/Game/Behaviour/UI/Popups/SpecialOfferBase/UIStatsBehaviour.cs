/*
 * Fills an item's attribute rows and cargo bonus rows, showing only stats whose value is not zero.
 * Visible rows are packed from index 0 upward, and each panel is hidden when it ends up with no
 * rows.
 */
namespace Game.Behaviour.UI.Popups.SpecialOfferBase
{
    using Game.Model;
    using Game.Presentation;
    using Game.Presentation.UI.Elements;
    using DalleMex.Common;
    using UnityEngine;

    public class UIStatsBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public GameObject AttributesPanel;
        public TrainStatListItemBehaviour[] Stats;
        public GameObject BonusesPanel;
        public MaterialInfoListItemBehaviour[] Bonus;
        
        public void Init(Item item)
        {
            foreach (var stat in Stats)
            {
                stat.gameObject.SetActive(false);
            }

            // index counts the rows filled so far and is also the next free slot.
            var index = 0;
            
            // For example, Power 0, Speed 5 and Durability 3 fill rows 0 and 1, and index ends at
            // 2.
            index = AddStatInfo(index, item, StatType.Power);
            index = AddStatInfo(index, item, StatType.Speed);
            index = AddStatInfo(index, item, StatType.Durability);
            index = AddStatInfo(index, item, StatType.DurabilityLoss);
            
            AttributesPanel.SetActive(index > 0);
            
            foreach (var bonus in Bonus)
            {
                bonus.gameObject.SetActive(false);
            }
            
            // Starts again from 0 because bonuses use their own array of rows.
            index = 0;
            index = AddBonusStatInfo(index, item, StatType.CargoWood);
            index = AddBonusStatInfo(index, item, StatType.CargoCoal);
            index = AddBonusStatInfo(index, item, StatType.CargoSteel);
            index = AddBonusStatInfo(index, item, StatType.CargoOil);
            index = AddBonusStatInfo(index, item, StatType.CargoGoods);
            
            BonusesPanel.SetActive(index > 0);
        }

        /// <summary>
        /// A zero value leaves the index unchanged, so the next stat takes the same slot. Stats
        /// needs one entry for each stat that can be non-zero, up to four.
        /// </summary>
        private int AddStatInfo(int currentIndex, Item item, StatType stat)
        {
            var value = item.GetStatValue(stat);
            if (value == 0)
            {
                return currentIndex;
            }
            
            Stats[currentIndex].gameObject.SetActive(true);
            Stats[currentIndex].Init(stat, value);
            return currentIndex + 1;
        }

        private int AddBonusStatInfo(int currentIndex, Item item, StatType stat)
        {
            var value = item.GetStatValue(stat);
            if (value == 0)
            {
                return currentIndex;
            }
            
            Bonus[currentIndex].gameObject.SetActive(true);

            // Locomotive bonuses are shown as percentages and wagon bonuses as per-minute amounts.
            if (item.LocoDef != null)
            {
                Bonus[currentIndex].InitStatPercents(stat, value);
            }
            else
            {
                Bonus[currentIndex].InitStatPerMinute(stat, value);
            }
            
            return currentIndex + 1;
        }

    }
}
