/*
 * Drives the train popup, which has a boosts tab and a stats tab switched through
 * TypeStateMachine. Init stores the close callback, wires both tabs, sets the title and the
 * selected tab, then fills both tabs. InitStatsTab runs again after every upgrade or power-up, so
 * labels, levels, prices and button states follow the train model. A click on an upgrade button
 * upgrades once, and while a button is held (read from LongPressButtonBehaviour) Update repeats
 * the upgrade every 0.3 seconds from one shared timer. Boost buttons activate boosts in the
 * warehouse model, and boost displays refresh every 17th frame.
 */
using System;
using Game.Behaviour.UI.Popups.PowerUpPopup;
using Game.Behaviour.UI.Popups.StatInfoPopup;
using Game.Model;
using Game.Model.Player;
using Game.Presentation;
using Game.Presentation.UI;
using Game.Presentation.UI.Elements;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Utils;

using Screen = UnityEngine.Screen;

namespace Game.Behaviour.UI.Popups.TrainPopup
{
    public partial class TrainPopupBehaviour : GamePopupBehaviour<PresentationContext>
    {
        /// <summary>
        /// Holds the two price slots of one stat's upgrade button; InitButton fills Item[0] and
        /// Item[1] from the first two cost entries, so both arrays need at least two elements.
        /// </summary>
        [Serializable]
        public class Prices
        {
            public MaterialInfoListItemBehaviour[] Item;
        }

        public WindowTabBehaviour[] Tabs;

        public TMP_Text Title;

        /// <summary>
        /// State names sent to TypeStateMachine; they must match states defined on that component.
        /// </summary>
        public string BoostsStackState = "Boosts";
        public string StatsState       = "Stats";

        [Header("Boost buttons")]
        public Button MaintenanceBoostButton;
        public Button CargoBoostButton;
        public Button SpeedBoostButton;
        
        [Header("Boost state machines")]
        public StateMachineComponent MaintenanceBoostStateMachineComponent;
        public StateMachineComponent CargoBoostStateMachineComponent;
        public StateMachineComponent SpeedBoostStateMachineComponent;

        [Header("Boost texts")]
        public TMP_Text MaintenanceBoostTimeText;
        public TMP_Text CargoBoostTimeText;
        public TMP_Text SpeedBoostTimeText;
        
        public Color WaitTimeTextColor;
        public Color ActiveTimeTextColor;

        [Header("Base value")]
        public TMP_Text PowerValue;
        public TMP_Text SpeedValue;
        public TMP_Text DurabilityValue;
        public TMP_Text CargoValue;
        public TMP_Text WearValue;

        [Header("Upgrade value")]
        public TMP_Text PowerUpgradeValue;
        public TMP_Text SpeedUpgradeValue;
        public TMP_Text DurabilityUpgradeValue;
        public TMP_Text CargoUpgradeValue;

        [Header("Prices")]
        public Prices SpeedPrices;
        public Prices DurabilityPrices;
        public Prices CargoPrices;

        [Header("Buttons")]
        public Button ResetProgressButton;
        public Image  ResetProgressButtonBackground;
        public Sprite ResetProgressButtonNotAvailable;
        public Sprite ResetProgressButtonAvailable;

        public Button UpgradeSpeedButton;
        public Button UpgradeDurabilityButton;
        public Button UpgradeCargoButton;

        [Header("Stat level")]
        public TMP_Text PowerLevel;
        public TMP_Text SpeedLevel;
        public TMP_Text DurabilityLevel;
        public TMP_Text CargoLevel;

        [Header("Totals")]
        public TMP_Text TotalPowerValue;
        public TMP_Text TotalSpeedValue;
        public TMP_Text TotalDurabilityValue;
        public TMP_Text TotalCargoValue;
        public TMP_Text TotalWearValue;

        [Header("States")]
        public StateMachineComponent TypeStateMachine;

        [Header("Info buttons")]
        public Button InfoPowerButton;
        public Button InfoSpeedButton;
        public Button InfoDurabilityButton;
        public Button InfoCargoButton;
        public Button InfoWearButton;

        /// <summary>
        /// Stored by Init and invoked from OnClose; it may be null, which the null-conditional call
        /// tolerates.
        /// </summary>
        private Action _onClose;
        private int    _currentTab;

        /// <summary>
        /// selectTab 0 shows boosts and any other value shows stats, but only tabs 0 and 1 get a
        /// highlighted tab button. Tabs needs at least two entries.
        /// </summary>
        public void Init(int selectTab, Action onClose)
        {
            _onClose = onClose;
            Tabs[0].Init(() => SwitchTab(0));
            Tabs[1].Init(() => SwitchTab(1));

            RefreshTitle();
            SwitchTab(selectTab);

            InitBoostsTab();
            InitStatsTab();
        }

        public override void OnClose()
        {
            _onClose?.Invoke();
        }

        /// <summary>
        /// One accumulator shared by all three upgrade buttons. Each held button adds the frame's
        /// delta, so holding two buttons at once fills it twice per frame.
        /// </summary>
        private float _upgradeButtonPressedTime;

        private const float _autoUpgradeTime = 0.3f;

        private void Update()
        {
            // Runs the base popup's per-frame logic before the hold checks, since this method
            // hides the base Update.
            base.Update();
            UpdateButtonHold(StatType.Speed, UpgradeSpeedButton);
            UpdateButtonHold(StatType.Durability, UpgradeDurabilityButton);
            UpdateButtonHold(StatType.CargoBonus, UpgradeCargoButton);

            // Throttles boost refreshes: at 60 frames per second this runs about 3.5 times a
            // second instead of every frame.
            if (Time.frameCount % 17 == 0)
            {
                RefreshBoostStates();
            }
        }

        /// <summary>
        /// Buttons without a LongPressButtonBehaviour return early and only upgrade through their
        /// click listener.
        /// </summary>
        private void UpdateButtonHold(StatType stat, Button button)
        {
            LongPressButtonBehaviour behaviour = button.GetComponent<LongPressButtonBehaviour>();
            if (behaviour == null)
            {
                return;
            }

            // Example: with a hold of 0.7 seconds, the first upgrade fires at 0.3 with 0 left, the
            // second at 0.6, and 0.1 stays in the timer. Leftover time is kept until a click
            // resets it.
            if (behaviour.IsDown)
            {
                _upgradeButtonPressedTime += Time.deltaTime;
                if (_upgradeButtonPressedTime >= _autoUpgradeTime)
                {
                    // Subtracting instead of zeroing keeps any overshoot, so the repeat rate stays
                    // near one upgrade per 0.3 seconds even with uneven frame times.
                    _upgradeButtonPressedTime -= _autoUpgradeTime;
                    // Passing false keeps the timer running during the hold; the click on release
                    // passes true and restarts it.
                    OnUpgradeButton(stat, false);
                }
            }
        }

        /// <summary>
        /// Highlights the matching tab button and moves TypeStateMachine to the boosts state for
        /// tab 0, or to the stats state otherwise.
        /// </summary>
        private void SwitchTab(int tab)
        {
            _currentTab = tab;
            Tabs[0].SetTabActivity(tab == 0);
            Tabs[1].SetTabActivity(tab == 1);
            TypeStateMachine.SetState(_currentTab == 0 ? BoostsStackState : StatsState);
        }

        private void InitBoostsTab()
        {
            // Each boost button maps to a BoostType here; RefreshBoostStates uses the same pairing
            // of boost, time text and state machine.
            GameObjectUtils.SetOnClickListener(MaintenanceBoostButton, () => OnVideoButtonClicked(BoostType.RepairCrew));
            GameObjectUtils.SetOnClickListener(CargoBoostButton, () => OnVideoButtonClicked(BoostType.CargoCrew));
            GameObjectUtils.SetOnClickListener(SpeedBoostButton, () => OnVideoButtonClicked(BoostType.Navigator));

            SetBoostButtonsInteractable(true);
            RefreshBoostStates();
        }

        private void SetBoostButtonsInteractable(bool set)
        {
            MaintenanceBoostButton.interactable = set;
            CargoBoostButton.interactable = set;
            SpeedBoostButton.interactable = set;
        }

        /// <summary>
        /// Buttons are disabled before the reward call and re-enabled by the claimed or failed
        /// handler, so repeated clicks cannot stack while a reward is pending.
        /// </summary>
        private void OnVideoButtonClicked(BoostType boost)
        {
            SetBoostButtonsInteractable(false);
            OnVideoRewardClaimed(boost);
        }

        /// <summary>
        /// Re-enables the boost buttons first, then activates the chosen boost in the warehouse
        /// model.
        /// </summary>
        private void OnVideoRewardClaimed(BoostType boost)
        {
            SetBoostButtonsInteractable(true);

            Context.GameModel.WarehouseModel.ActivateBoost(boost);
        }

        /// <summary>
        /// Re-enables the boost buttons, logs the message and shows a two-second floating notice.
        /// </summary>
        private void OnVideoRewardFailed(string message)
        {
            SetBoostButtonsInteractable(true);
            Log.Error("Video reward failed: " + message);
            FloatingNotificationTextProvider.ShowText("No video ad available.", 2.0f);
        }

        /// <summary>
        /// Each call pairs one boost type with its time text and state machine to update that
        /// button's display.
        /// </summary>
        private void RefreshBoostStates()
        {
            RefreshBoostButtonState(BoostType.RepairCrew, MaintenanceBoostTimeText, MaintenanceBoostStateMachineComponent);
            RefreshBoostButtonState(BoostType.CargoCrew, CargoBoostTimeText, CargoBoostStateMachineComponent);
            RefreshBoostButtonState(BoostType.Navigator, SpeedBoostTimeText, SpeedBoostStateMachineComponent);
        }

        /// <summary>
        /// Rebuilds the whole stats tab from the train model: base values, upgrade steps, totals,
        /// "level/max" counters, info popups and the four action buttons.
        /// </summary>
        private void InitStatsTab()
        {
            PowerValue.text = Context.GameModel.TrainModel.BasePower.ToString();
            SpeedValue.text = Context.GameModel.TrainModel.BaseSpeed + " mph";
            DurabilityValue.text = Context.GameModel.TrainModel.BaseDurability.ToString();
            CargoValue.text = Context.GameModel.TrainModel.BaseCargoBonus + "/min";
            WearValue.text = Context.GameModel.TrainModel.BaseDurabilityLoss + "/min";

            // Power always shows a step of 1, and the cargo total below is left blank.
            PowerUpgradeValue.text = "1";
            SpeedUpgradeValue.text = Context.GameModel.TrainModel.BaseSpeedUpgrade.ToString();
            DurabilityUpgradeValue.text = Context.GameModel.TrainModel.BaseDurabilityUpgrade.ToString();
            CargoUpgradeValue.text = Context.GameModel.TrainModel.BaseCargoUpgrade.ToString();

            TotalPowerValue.text = Context.GameModel.TrainModel.Power.ToString();
            TotalSpeedValue.text = Context.GameModel.TrainModel.Speed + " mph";
            TotalDurabilityValue.text = Context.GameModel.TrainModel.Durability.ToString();
            TotalCargoValue.text = "";
            TotalWearValue.text = Context.GameModel.TrainModel.DurabilityLoss + "/min";

            TrainData trainData = Context.GameModel.TrainModel.TrainData;
            // Power level is the train level over the definitions' maximum level; the other three
            // show each stat's upgrade level over that stat's maximum, e.g. "3/10".
            PowerLevel.text = trainData.Level + "/" + Context.GameModel.Definitions.GetMaxLevel();
            SpeedLevel.text = trainData.GetUpgradeData(StatType.Speed).UpgradeLevel + "/" + Context.GameModel.TrainModel.GetMaxUpgradeLevelForStat(StatType.Speed);
            DurabilityLevel.text = trainData.GetUpgradeData(StatType.Durability).UpgradeLevel + "/" + Context.GameModel.TrainModel.GetMaxUpgradeLevelForStat(StatType.Durability);
            CargoLevel.text = trainData.GetUpgradeData(StatType.CargoBonus).UpgradeLevel + "/" + Context.GameModel.TrainModel.GetMaxUpgradeLevelForStat(StatType.CargoBonus);

            GameObjectUtils.SetOnClickListener(InfoPowerButton, () => Context.PopupManager.Open<StatInfoPopupBehaviour>().Init(StatType.Power));
            GameObjectUtils.SetOnClickListener(InfoSpeedButton, () => Context.PopupManager.Open<StatInfoPopupBehaviour>().Init(StatType.Speed));
            GameObjectUtils.SetOnClickListener(InfoDurabilityButton, () => Context.PopupManager.Open<StatInfoPopupBehaviour>().Init(StatType.Durability));
            GameObjectUtils.SetOnClickListener(InfoCargoButton, () => Context.PopupManager.Open<StatInfoPopupBehaviour>().Init(StatType.CargoBonus));
            GameObjectUtils.SetOnClickListener(InfoWearButton, () => Context.PopupManager.Open<StatInfoPopupBehaviour>().Init(StatType.DurabilityLoss));

            // Power has no price slots, so null is passed; InitButton returns before it would read
            // prices on that path.
            InitButton(StatType.Power, null, ResetProgressButton);
            InitButton(StatType.Speed, SpeedPrices, UpgradeSpeedButton);
            InitButton(StatType.Durability, DurabilityPrices, UpgradeDurabilityButton);
            InitButton(StatType.CargoBonus, CargoPrices, UpgradeCargoButton);
        }

        private void InitButton(StatType stat, Prices prices, Button button)
        {
            // The state machine sits on the button's parent, so each button needs a parent with a
            // StateMachineComponent.
            StateMachineComponent component = button.transform.parent.GetComponent<StateMachineComponent>();

            // Power uses the reset-progress button with three states: MaxedOut, ResetPossible once
            // current distance reaches the next level distance, and ResetNotPossible otherwise.
            if (stat == StatType.Power)
            {
                if (Context.GameModel.TrainModel.IsMaxUpgradeLevel(StatType.Power))
                {
                    ResetProgressButtonBackground.sprite = ResetProgressButtonNotAvailable;
                    component.SetState("MaxedOut");
                    button.interactable = false;
                }
                else if (Context.GameModel.WarehouseModel.CurrentDistance >= Context.GameModel.TrainModel.NextLevelDistance)
                {
                    ResetProgressButtonBackground.sprite = ResetProgressButtonAvailable;
                    component.SetState("ResetPossible");
                }
                else
                {
                    ResetProgressButtonBackground.sprite = ResetProgressButtonNotAvailable;
                    component.SetState("ResetNotPossible");
                }

                // When power is not at max, the button stays clickable and opens the power-up
                // popup even in the ResetNotPossible state, with OnPowerup as its callback.
                if (!Context.GameModel.TrainModel.IsMaxUpgradeLevel(StatType.Power))
                {
                    button.interactable = true;
                    GameObjectUtils.SetOnClickListener(button, () =>
                    {
                        Context.PopupManager.Open<PowerUpPopupBehaviour>().InitPopup(OnPowerup);
                    });
                }
                return;
            }
            
            // Other stats show MaxedOut with a disabled button at their max level; otherwise they
            // show Available, fill both price slots and attach the click upgrade.
            if (Context.GameModel.TrainModel.IsMaxUpgradeLevel(stat))
            {
                button.interactable = false;
                component.SetState("MaxedOut");
            }
            else
            {
                button.interactable = true;
                component.SetState("Available");
                // Only the first two cost entries are shown, so the price list needs at least two
                // items.
                var costList = Context.GameModel.TrainModel.GetUpgradePrice(stat);
                prices.Item[0].InitAmount(costList[0].Id, costList[0].Amount);
                prices.Item[1].InitAmount(costList[1].Id, costList[1].Amount);
                GameObjectUtils.SetOnClickListener(button, () => OnUpgradeButton(stat, true));
            }
        }

        /// <summary>
        /// Called back from the power-up popup to refresh the stats tab and the level in the title.
        /// </summary>
        private void OnPowerup()
        {
            InitStatsTab();
            RefreshTitle();
        }

        /// <summary>
        /// With too few resources it shows a notice and returns without touching the hold timer.
        /// Otherwise it upgrades, then rebuilds the stats tab so levels, prices and maxed states
        /// stay current.
        /// </summary>
        private void OnUpgradeButton(StatType stat, bool resetAutoTimer)
        {
            if (!Context.GameModel.TrainModel.CanUpgrade(stat))
            {
                FloatingNotificationTextProvider.ShowText("Not enough resources.", 2.0f);
                return;
            }

            // Only a click resets the hold timer, so the next hold starts a fresh 0.3-second wait.
            if (resetAutoTimer)
            {
                _upgradeButtonPressedTime = 0;
            }

            Context.GameModel.TrainModel.Upgrade(stat);
            InitStatsTab();
        }

        private void RefreshTitle()
        {
            // Rich-text color tag tints the level part of the title, e.g. "Driver Level 4".
            Title.text = "Driver <color=#FFC63B>Level " + Context.GameModel.TrainModel.TrainData.Level;
        }
    }
}
