/*
 * Fills a warehouse list panel for one wagon, or for an empty slot when the wagon is null. It sets
 * the equipped state, the buttons, the train's per-minute cargo for five types, the wagon's stats,
 * and arrows comparing this wagon's score with the item the warehouse popup holds as equipped. The
 * panel can be reused by a layout group.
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
    public class WagonInfoPanelBehaviour : PixelUnityBehavior<PresentationContext>, ILayoutElementInitiator<Item>, ILayoutElementHandler
    {
        public string EquippedState = "Equipped";
        public string UnequippedState = "Unequipped";
        public string EmptyState = "Empty";
        public UIConfigBehaviour Config;
        public Image VehicleThumbnail;
        public TMP_Text VehicleNameText;
        public DoubleTapButtonBehaviour TrashButon;
        public Button EquipButton;
        public MaterialInfoListItemBehaviour[] Stats;
        public MaterialInfoListItemBehaviour MaterialWood;
        public MaterialInfoListItemBehaviour MaterialCoal;
        public MaterialInfoListItemBehaviour MaterialSteel;
        public MaterialInfoListItemBehaviour MaterialOil;
        public MaterialInfoListItemBehaviour MaterialGoods;
        public StateMachineComponent EquippedStateMachine;
        public GameObject ArrowBetter;
        public GameObject ArrowWorse;

        public void Init(Item wagon, bool isEquipped, UnityEngine.Events.UnityAction onTrashButtonClicked,
            UnityEngine.Events.UnityAction onEquipButtonClicked)
        {
            // A null wagon selects the Empty state. Thumbnail, name and stat slots are then left
            // as they were, because the wagon block below is skipped.
            if (wagon == null) {
                EquippedStateMachine.SetState(EmptyState);
            }
            else {
                EquippedStateMachine.SetState(isEquipped ? EquippedState : UnequippedState);
            }
            
            // Trash removes the wagon from the warehouse model and then calls SwitchContent on the
            // warehouse popup. Equip hands the same wagon to SwapWagon.
            TrashButon.Init(() =>
            {
                Context.GameModel.WarehouseModel.RemoveWagon(wagon);
                Context.PopupManager.Get<WarehousePopupBehaviour>().SwitchContent();
            });
            EquipButton.SetOnClickListener(() =>
            {
                Context.PopupManager.Get<WarehousePopupBehaviour>().SwapWagon(wagon);
            });

            // These rows show the whole train's per-minute cargo, not this wagon's. They are
            // filled even for an empty slot.
            MaterialWood.InitPerMinute(CargoType.Wood, Context.GameModel.TrainModel.GetCargo(CargoType.Wood), false);
            MaterialCoal.InitPerMinute(CargoType.Coal, Context.GameModel.TrainModel.GetCargo(CargoType.Coal), false);
            MaterialSteel.InitPerMinute(CargoType.Steel, Context.GameModel.TrainModel.GetCargo(CargoType.Steel), false);
            MaterialOil.InitPerMinute(CargoType.Oil, Context.GameModel.TrainModel.GetCargo(CargoType.Oil), false);
            MaterialGoods.InitPerMinute(CargoType.Goods, Context.GameModel.TrainModel.GetCargo(CargoType.Goods), false);
            
            if (wagon != null) {
                VehicleThumbnail.sprite = Context.AssetManager.GetSprite(wagon.WagonDef.AssetName, "missing");
                VehicleNameText.text = wagon.WagonDef.Name;
                VehicleNameText.color = Config.GetRarityColor(wagon.Rarity);

                // Slot i shows wagon.Stats[i] and any slot beyond the wagon's stat count is
                // hidden. Example: 3 slots and 2 stats show slots 0 and 1 and hide slot 2.
                for (int i = 0; i < Stats.Length; i++) {
                    if (i >= wagon.Stats.Count) {
                        Stats[i].gameObject.SetActive(false);
                    }
                    else {
                        Stats[i].gameObject.SetActive(true);
                        Stats[i].InitStatPerMinute(wagon.Stats[i]);
                    }
                }
            }

            // The equipped wagon and an empty slot show neither comparison arrow.
            if (isEquipped || wagon == null) {
                ArrowBetter.SetActive(false);
                ArrowWorse.SetActive(false);
            }
            else {
                // Better shows when nothing is equipped or this wagon scores higher; Worse shows
                // only when it scores lower. Equal scores show neither arrow. Example: 12 against
                // 10 shows Better.
                var equippedItem = WarehousePopupBehaviour.EquippedItem;
                ArrowBetter.SetActive(equippedItem == null || wagon.WagonScore > equippedItem.WagonScore);
                ArrowWorse.SetActive(equippedItem != null && wagon.WagonScore < equippedItem.WagonScore);
            }
        }

        /// <summary>
        /// Layout-group entry point: the wagon is shown as unequipped with no callbacks, so its
        /// arrows compare it against EquippedItem.
        /// </summary>
        public void Init(Item wagon)
        {
            Init(wagon, false, null, null);
        }

        public void OnAddedToLayoutGroup()
        {
        }

        public void OnRemovedFromLayoutGroup()
        {
        }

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
