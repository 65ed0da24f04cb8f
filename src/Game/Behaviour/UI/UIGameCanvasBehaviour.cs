/*
 * Main game HUD: it routes each HUD button to a popup, polls the game model to keep indicators
 * current, and shows a tutorial on a new game. Every popup opener first calls SwitchWorld(false),
 * which hides the world and turns on the dummy camera. It then passes Init a callback that calls
 * SwitchWorld(true) when the popup closes. Indicators are refreshed once in Awake and then only on
 * every 13th frame from Update. The level-up and repair handlers refresh the buttons right after
 * changing the model.
 */
using System;
using Game.Behaviour.UI.Panels;
using Game.Behaviour.UI.Popups.OptionsPopup;
using Game.Behaviour.UI.Popups.SpecialOfferBoostPopup;
using Game.Behaviour.UI.Popups.SpecialOfferGemPopup;
using Game.Behaviour.UI.Popups.SpecialOfferLocomotivePopup;
using Game.Presentation.UI.Popups.SpecialOfferWagonPopup;
using Game.Behaviour.UI.Popups.TrainPopup;
using Game.Behaviour.UI.Popups.TutorialPopup;
using Game.Model;
using Game.Model.Player;
using Game.Presentation.UI.Popups.ShopPopup;
using Game.Presentation.UI.Popups.WarehousePopup;
using DalleMex.Common;
using Utils;
using Game.Presentation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable CS0618

namespace Game.Behaviour.UI
{
    public partial class UIGameCanvasBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public Button ShopButton;
        public Button SpecialOfferButton;
        public TMP_Text SpecialOfferRemainingText;
        public Button GemShopButton;
        public GameObject GemVideoRewardMark;
        public Button WarehouseButton;
        public Button BoostsButton;
        public TMP_Text BoostCountText;
        public Button TrainStatsButton;
        public Button OptionsButton;
        
        public GameObject World;
        
        public Image DistanceProgress;
        public TMP_Text DistanceText;
        public TMP_Text DistanceRemainingText;
        public Button SpeedBoostButton;
        public Image SpeedBoostFill;
        
        public Image DurabilityProgress;
        public TMP_Text DurabilityText;
        public TMP_Text DurabilityRemainingText;
        public Image DurabilityLockIcon;
        public Button DurabilityBoostButton;
        public Image DurabilityBoostFill;
        
        public Button CargoBoostButton;
        public Image CargoBoostFill;
        
        public Button LevelUpButton;
        public Button RepairButton;
        public Button ResetButton;
        
        public GameObject DummyCamera;

        public Button DistanceTooltipButton;
        public Button DurabilityTooltipButton;
        public MaterialsPanelBehaviour MaterialsPanel;

        public GameObject PowerUpNotify;
        
        /// <summary>
        /// Registers all click listeners and refreshes buttons and the special offer once, so the
        /// HUD is correct before the first polled refresh in Update.
        /// </summary>
        void Awake()
        {
            ShopButton.SetOnClickListener(OpenShopPopup);
            SpecialOfferButton.SetOnClickListener(OpenSpecialOfferPopup);
            GemShopButton.SetOnClickListener(OpenGemShopPopup);
            WarehouseButton.SetOnClickListener(OpenWarehousePopup);
            BoostsButton.SetOnClickListener(OpenBoostsPopup);
            TrainStatsButton.SetOnClickListener(OpenTrainStatsPopup);
            OptionsButton.SetOnClickListener(OpenOptionsPopup);
            LevelUpButton.SetOnClickListener(OnLevelUpButtonClicked);
            RepairButton.SetOnClickListener(OnRepairButtonClicked);
            // Re-runs Init on both the train and the warehouse model; the HUD shows the new state
            // on its next refresh.
            ResetButton.SetOnClickListener(() =>
            {
                Context.GameModel.TrainModel.Init();
                Context.GameModel.WarehouseModel.Init();
            });
            
            MaterialsPanel.Init();
            MaterialsPanel.EnableTooltips();
            // Both tooltip buttons pass their label and the value 2 to the shared floating-text
            // provider.
            DistanceTooltipButton.SetOnClickListener(()=>FloatingNotificationTextProvider.ShowText("Distance", 2));
            DurabilityTooltipButton.SetOnClickListener(()=>FloatingNotificationTextProvider.ShowText("Durability", 2));
            
            CargoBoostButton.SetOnClickListener(()=>
            {
            });
            SpeedBoostButton.SetOnClickListener(()=>
            {
            });
            DurabilityBoostButton.SetOnClickListener(()=>
            {
            });
         
            // Without this initial pass, the buttons and the offer would keep their scene defaults
            // until the frame count first reaches a multiple of 13.
            RefreshButtons();
            RefreshSpecialOffer();
        }

        /// <summary>
        /// Start runs after Awake and does nothing unless the warehouse model reports a new game.
        /// In that case the world stays hidden until the tutorial's callback fires.
        /// </summary>
        private void Start()
        {
            if (!Context.GameModel.WarehouseModel.IsNewGame )
                return;
            
            SwitchWorld(false);
            var popup = Context.PopupManager.Open<TutorialPopupBehaviour>();
            popup.Init(() => { SwitchWorld(true); });
        }

        private void OpenShopPopup()
        {
            SwitchWorld(false);
            var popup = Context.PopupManager.Open<ShopPopupBehaviour>();
            // The shop popup receives 0 here and 1 in OpenGemShopPopup; both buttons open the same
            // popup type with a different first argument.
            popup.Init(0, () => { SwitchWorld(true); });
        }
        private void OpenSpecialOfferPopup()
        {
            // The definition is looked up by the type stored in the shop's current special offer.
            // A null definition or a None type returns before SwitchWorld, so the world stays
            // visible and no popup opens.
            var model = Context.GameModel.Definitions.GetSpecialOfferDefinition(Context.GameModel.ShopModel.ShopData.SpecialOffer.Type);
            if (model == null || model.GetSpecialOfferType() == SpecialOfferDefinition.SpecialOfferType.None)
                return;
            
            SwitchWorld(false);
            // Each offer type maps to its own popup type, but all of them get the same
            // restore-world callback.
            switch (model.GetSpecialOfferType())
            {
                case SpecialOfferDefinition.SpecialOfferType.Gems:
                    var popupGem = Context.PopupManager.Open<SpecialOfferGemPopupBehaviour>();
                    popupGem.Init(() => { SwitchWorld(true); });
                    break;
                case SpecialOfferDefinition.SpecialOfferType.Locomotive:
                    var popupLocomotive = Context.PopupManager.Open<SpecialOfferLocomotivePopupBehaviour>();
                    popupLocomotive.Init(() => { SwitchWorld(true); });
                    break;
                case SpecialOfferDefinition.SpecialOfferType.Wagons:
                    var popupWagon = Context.PopupManager.Open<SpecialOfferWagonsPopupBehaviour>();
                    popupWagon.Init(() => { SwitchWorld(true); });
                    break;
                case SpecialOfferDefinition.SpecialOfferType.Boosts:
                    var popupBoosts = Context.PopupManager.Open<SpecialOfferBoostsPopupBehaviour>();
                    popupBoosts.Init(() => { SwitchWorld(true); });
                    break;
                default:
                    // An offer type not listed above throws ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        private void OpenGemShopPopup()
        {
            SwitchWorld(false);
            var popup = Context.PopupManager.Open<ShopPopupBehaviour>();
            popup.Init(1, () => { SwitchWorld(true); });
        }
        private void OpenWarehousePopup()
        {
            SwitchWorld(false);
            var popup = Context.PopupManager.Open<WarehousePopupBehaviour>();
            popup.Init(() => { SwitchWorld(true); });
        }
        /// <summary>
        /// Boosts and train stats open the same train popup, with 0 and 1 as the first argument.
        /// </summary>
        private void OpenBoostsPopup()
        {
            SwitchWorld(false);
            var popup = Context.PopupManager.Open<TrainPopupBehaviour>();
            popup.Init(0, () => { SwitchWorld(true); });
        }
        private void OpenTrainStatsPopup()
        {
            SwitchWorld(false);
            var popup = Context.PopupManager.Open<TrainPopupBehaviour>();
            popup.Init(1, () => { SwitchWorld(true); });
        }
        private void OpenOptionsPopup()
        {
            SwitchWorld(false);
            var popup = Context.PopupManager.Open<OptionsPopupBehaviour>();
            popup.Init(() => { SwitchWorld(true); });
        }

        /// <summary>
        /// World and DummyCamera are always set to opposite states, so exactly one of them is
        /// active after each call.
        /// </summary>
        public void SwitchWorld(bool show)
        {
            World.SetActive(show);
            DummyCamera.SetActive(!show);
        }

        private void Update()
        {
            // With this check, frames 13, 26 and 39 run the refreshes, and every frame in between
            // returns early.
            if (Time.frameCount % 13 != 0)
                return; // refresh every 13th frame
            
            RefreshSpecialOffer();
            RefreshProgress();
            RefreshButtons();
            RefreshPowerUpNotify();
            RefreshBoostCount();
            RefreshVideoShopMark();

        }

        private void RefreshVideoShopMark()
        {
            // The mark turns on once the stored next reward time is earlier than the current UTC
            // time.
            GemVideoRewardMark.SetActive(Context.GameModel.WarehouseModel.WarehouseData.NextVideoRewardTime < DateTime.UtcNow);
        }

        void RefreshBoostCount()
        {
            // Each of the three boosts whose next activation time has passed adds 1. For example,
            // if only RepairCrew is ready, the count is 1 and the text shows "1". If all three are
            // still cooling down, the count is 0 and the text is hidden.
            var count = 0;
            count += Context.GameModel.WarehouseModel.GetBoostData(BoostType.Navigator).NextActivationTime < DateTime.UtcNow ? 1 : 0;
            count += Context.GameModel.WarehouseModel.GetBoostData(BoostType.CargoCrew).NextActivationTime < DateTime.UtcNow ? 1 : 0;
            count += Context.GameModel.WarehouseModel.GetBoostData(BoostType.RepairCrew).NextActivationTime < DateTime.UtcNow ? 1 : 0;
            BoostCountText.gameObject.SetActive(count>0);
            BoostCountText.text = count.ToString();
        }
        
        void RefreshPowerUpNotify()
        {
            // Equality counts as reached: the mark appears as soon as the current distance equals
            // the next level distance.
            PowerUpNotify.SetActive(Context.GameModel.WarehouseModel.CurrentDistance >= Context.GameModel.TrainModel.NextLevelDistance);
        }

        void OnLevelUpButtonClicked()
        {
            // The buttons are refreshed right away rather than on the next 13th frame, so level-up
            // cannot be pressed again against stale state.
            Context.GameModel.TrainModel.LevelUp();
            RefreshButtons();
        }
        void OnRepairButtonClicked()
        {
            // The buttons are refreshed right away after the repair, so the repair button's state
            // reflects the new durability without waiting for polling.
            Context.GameModel.WarehouseModel.Repair();
            RefreshButtons();
        }

        void RefreshButtons()
        {
            // The distance comparison matches the PowerUpNotify check; keep both in step. Unlike
            // the mark, the button also stays off at the last level, as in the train popup.
            LevelUpButton.interactable = Context.GameModel.WarehouseModel.CurrentDistance >=
                                         Context.GameModel.TrainModel.NextLevelDistance &&
                                         !Context.GameModel.TrainModel.IsMaxUpgradeLevel(StatType.Power);
            // Repair is enabled at or below 90% of the train's durability. For example, with
            // Durability 200 the threshold is 180, so 180 enables the button and 181 does not.
            RepairButton.interactable = Context.GameModel.WarehouseModel.CurrentDurability <=
                                        Context.GameModel.TrainModel.Durability * 0.90f;
        }
    }
}
