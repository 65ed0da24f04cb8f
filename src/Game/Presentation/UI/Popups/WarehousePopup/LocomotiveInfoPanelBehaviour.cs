/*
 * Fills a warehouse list panel for one locomotive: its equipped state, thumbnail, rarity-coloured
 * name, trash and equip buttons, and its stats and cargo bonuses. Only nonzero stats and bonuses
 * are shown, packed into the first slots of two fixed slot arrays. The buttons act on the
 * warehouse model and on the warehouse popup, which the popup manager must be able to return. A
 * layout group can reuse the panel, so Init hides every slot before filling any.
 */
using Game.Behaviour.UI;
using Game.Model;
using Game.Presentation.UI.Elements;
using DalleMex.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Utils.LayoutAnimator;

namespace Game.Presentation.UI.Popups.WarehousePopup
{
    public class LocomotiveInfoPanelBehaviour : PixelUnityBehavior<PresentationContext>, ILayoutElementInitiator<Item>, ILayoutElementHandler
    {
        public string EquippedState = "Equipped";
        public string UnequippedState = "Unequipped";
        public UIConfigBehaviour Config;
        public Image VehicleThumbnail;
        public TMP_Text VehicleNameText;
        public DoubleTapButtonBehaviour TrashButon;
        public Button EquipButton;
        public TrainStatListItemBehaviour[] Stats;
        public MaterialInfoListItemBehaviour[] Bonus;
        public StateMachineComponent EquippedStateMachine;

        public void Init(Item locomotive, bool isEquipped, UnityEngine.Events.UnityAction onTrashButtonClicked,
            UnityEngine.Events.UnityAction onEquipButtonClicked)
        {
            // The state names come from serialized fields, so they must match the state names
            // configured on the state machine.
            EquippedStateMachine.SetState(isEquipped ? EquippedState : UnequippedState);

            // "missing" is the fallback sprite name passed along with the locomotive's asset name.
            VehicleThumbnail.sprite = Context.AssetManager.GetSprite(locomotive.LocoDef.AssetName, "missing");
            VehicleNameText.text = locomotive.LocoDef.Name;
            VehicleNameText.color = Config.GetRarityColor(locomotive.Rarity);

            // The trash action first removes the locomotive from the warehouse model. It then
            // calls SwitchContent on the warehouse popup, so the popup reacts after the model has
            // changed.
            TrashButon.Init(() =>
            {
                Context.GameModel.WarehouseModel.RemoveLocomotive(locomotive);
                Context.PopupManager.Get<WarehousePopupBehaviour>().SwitchContent();
            });
            EquipButton.SetOnClickListener(() =>
            {
                Context.PopupManager.Get<WarehousePopupBehaviour>().SwapLocomotive(locomotive);
            });
            
            // Hiding all slots first means a reused panel shows no leftover stats from a previous
            // locomotive.
            foreach (var stat in Stats) {
                stat.gameObject.SetActive(false);
            }
            
            // index counts the filled slots, and each helper returns the next free one. Example:
            // Power 0 and Speed 5 puts Speed in slot 0 and leaves index at 1.
            int index = 0;
            index = AddStatInfo(index, locomotive, StatType.Power);
            index = AddStatInfo(index, locomotive, StatType.Speed);
            index = AddStatInfo(index, locomotive, StatType.Durability);
            index = AddStatInfo(index, locomotive, StatType.DurabilityLoss);
            
            foreach (var item in Bonus) {
                item.gameObject.SetActive(false);
            }

            index = 0;
            index = AddBonusStatInfo(index, locomotive, StatType.CargoWood);
            index = AddBonusStatInfo(index, locomotive, StatType.CargoCoal);
            index = AddBonusStatInfo(index, locomotive, StatType.CargoSteel);
            index = AddBonusStatInfo(index, locomotive, StatType.CargoOil);
            index = AddBonusStatInfo(index, locomotive, StatType.CargoGoods);
        }
        
        /// <summary>
        /// A zero-valued stat uses no slot. Otherwise slot currentIndex is activated and filled,
        /// and currentIndex + 1 is returned. Stats needs at least four entries to hold all four
        /// stats when none is zero, or the indexing throws.
        /// </summary>
        private int AddStatInfo(int currentIndex, Item locomotive, StatType stat)
        {
            var statValue = locomotive.GetStatValue(stat);
            if (statValue == 0) {
                return currentIndex;
            }
            Stats[currentIndex].gameObject.SetActive(true);
            Stats[currentIndex].Init(stat, statValue);
            return currentIndex + 1;
        }

        /// <summary>
        /// Uses the same packing as AddStatInfo, but fills Bonus slots through InitStatPercents. Up
        /// to five slots are used when every cargo bonus is nonzero.
        /// </summary>
        private int AddBonusStatInfo(int currentIndex, Item locomotive, StatType stat)
        {
            var statValue = locomotive.GetStatValue(stat);
            if (statValue == 0) {
                return currentIndex;
            }
            Bonus[currentIndex].gameObject.SetActive(true);
            Bonus[currentIndex].InitStatPercents(stat, statValue);
            return currentIndex + 1;
        }

        /// <summary>
        /// Layout-group entry point: the locomotive is shown as unequipped and no callbacks are
        /// passed.
        /// </summary>
        public void Init(Item loco)
        {
            Init(loco, false, null, null);
        }

        public void OnAddedToLayoutGroup()
        {
        }

        public void OnRemovedFromLayoutGroup()
        {
        }

        /// <summary>
        /// Returning true lets the layout group recycle this panel, which works because Init resets
        /// every slot it fills.
        /// </summary>
        public bool IsReusable()
        {
            return true;
        }

        public bool IsAnimating()
        {
            return false;
        }
    }
}
