/*
 * Warehouse popup for equipping the train's locomotive and wagons from warehouse stock. A row of
 * tabs holds one tab per train wagon, an extra empty slot while the wagon count is below
 * TrainModel.Power, and the locomotive tab. _currentSelection is -1 for the locomotive, otherwise
 * a wagon index. SwitchContent shows the equipped item and a pooled list of warehouse items, and
 * the wagon list can be narrowed by cargo toggles from WagonIncomeInfoPanel. SwapLocomotive and
 * SwapWagon change the train model and then refresh tabs and content. Awake must create the
 * layouts before Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Behaviour.UI;
using Game.Behaviour.UI.Panels;
using Game.Model;
using DalleMex.Common;
using TMPro;
using Utils;
using Utils.LayoutAnimator;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.Presentation.UI.Popups.WarehousePopup
{
    public class WarehousePopupBehaviour : GamePopupBehaviour<PresentationContext>
    {
        [Header("Tabs")] 
        public RectTransform TabsParent;
        public WarehouseTabBehaviour TabPrefab;
        public Button LeftButton;
        public Button RightButton;
        public ScrollRect ScrollRectComponent;
        
        
        [Header("Locomotives")] 
        public LocomotiveInfoPanelBehaviour EquippedLocomotive;
        public LocomotiveInfoPanelBehaviour LocomotiveInfoPanelPrefab;
        public GameObject LocomotiveList;
        public RectTransform LocomotiveListParent;
        
        
        [Header("Wagons")] 
        public WagonInfoPanelBehaviour EquippedWagon;
        public WagonInfoPanelBehaviour WagonInfoPanelPrefab;
        public GameObject WagonList;
        public RectTransform WagonListParent;
        

        [Header("Income info panels")] 
        public IncomeMaterialsPanelBehaviour LocomotiveIncomeInfoPanel;
        public IncomeMaterialsPanelBehaviour WagonIncomeInfoPanel;
        
        [Header("OLD Filters")] 
        public GameObject Filters;
        public Button ClearFiltersButton;
        public Button WoodFilterButton;
        public Button CoalFilterButton;
        public Button SteelFilterButton;
        public Button OilFilterButton;
        public Button GoodsFilterButton;
        
        private Action _onClose;
        private List<WarehouseTabBehaviour> _wagonTabs;
        private WarehouseTabBehaviour _locomotiveTab;
        private StatType _currentFilter;
        /// <summary>
        /// One flag per StatType name, indexed by (int)StatType. When every flag is false, no cargo
        /// filter applies.
        /// </summary>
        private List<bool> _showWagonCargoFilter;

        // Represents index for wagon item or -1 for locomotive
        private static int _currentSelection = -1;


        public LayoutAnimatorPooled<LocomotiveInfoPanelBehaviour, Item> LocomotivesLayout;
        public LayoutAnimatorPooled<WagonInfoPanelBehaviour, Item> WagonsLayout;

        
        /// <summary>
        /// Set by SwitchToLocomotive and SwitchToWagon to the item in the selected slot, and null
        /// for the empty slot. Being public and static, it can be read without a popup reference.
        /// </summary>
        public static Item EquippedItem = null;
        
        public override void Awake()
        {
            base.Awake();
            
            LocomotivesLayout = new LayoutAnimatorPooled<LocomotiveInfoPanelBehaviour, Item>(
                LocomotiveListParent,
                LocomotiveInfoPanelPrefab,
                true,
                0);
            
            WagonsLayout = new LayoutAnimatorPooled<WagonInfoPanelBehaviour, Item>(
                WagonListParent,
                WagonInfoPanelPrefab,
                true,
                0);
        }

        /// <summary>
        /// Sets the slot to open, -1 meaning the locomotive, before the shared Init. The other
        /// overload keeps whatever _currentSelection held last, because the field is static.
        /// </summary>
        public void Init(int selectTab, Action onClose)
        {
            _currentSelection = selectTab;
            Init(onClose);
        }
        
        public void Init(Action onClose)
        {
            _onClose = onClose;

            LeftButton.SetOnClickListener(OnLeftButtonClicked);
            RightButton.SetOnClickListener(OnRightButtonClicked);
            
            ClearFiltersButton.SetOnClickListener(() => OnFilter(ClearFiltersButton, StatType.Power));
            WoodFilterButton.SetOnClickListener(() => OnFilter(WoodFilterButton, StatType.CargoWood));
            CoalFilterButton.SetOnClickListener(() => OnFilter(CoalFilterButton, StatType.CargoCoal));
            SteelFilterButton.SetOnClickListener(() => OnFilter(SteelFilterButton, StatType.CargoSteel));
            OilFilterButton.SetOnClickListener(() => OnFilter(OilFilterButton, StatType.CargoOil));
            GoodsFilterButton.SetOnClickListener(() => OnFilter(GoodsFilterButton, StatType.CargoGoods));
            
            LocomotiveIncomeInfoPanel.Init(false, null);
            WagonIncomeInfoPanel.Init(true, OnFilterCallback);

            // Rebuilt on every Init, so cargo toggles from an earlier opening are cleared.
            _showWagonCargoFilter = new List<bool>();
            int statTypes = Enum.GetNames(typeof(StatType)).Length;
            for (int i = 0; i < statTypes; i++)
            {
                _showWagonCargoFilter.Add(false);
            }

            RebuildTabs();

            // The first selection runs 0.3 seconds later, with scrolling, using _currentSelection
            // as it is at that moment.
            StartCoroutine(DelaySelectTab(0.3f));
        }

        private IEnumerator DelaySelectTab(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
               SelectTab(_currentSelection, true);
        }
        
        /// <summary>
        /// Maps the cargo toggle to its StatType flag and then refreshes content. A cargo type
        /// outside the five listed throws.
        /// </summary>
        private void OnFilterCallback(CargoType cargoType, bool isOn)
        {
            var statType = StatType.Power;
            switch (cargoType)
            {
                case CargoType.Wood:
                    statType = StatType.CargoWood;
                    break;
                case CargoType.Coal:
                    statType = StatType.CargoCoal;
                    break;
                case CargoType.Steel:
                    statType = StatType.CargoSteel;
                    break;
                case CargoType.Oil:
                    statType = StatType.CargoOil;
                    break;
                case CargoType.Goods:
                    statType = StatType.CargoGoods;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(cargoType), cargoType, null);
            }
            
            _showWagonCargoFilter[(int)statType] = isOn;
            SwitchContent();
        }
        
        /// <summary>
        /// Power stands for "no filter": all old filter buttons are re-enabled, and any other stat
        /// also disables the pressed button.
        /// </summary>
        private void OnFilter(Button button, StatType statType)
        {
            WoodFilterButton.interactable = true;
            CoalFilterButton.interactable = true;
            SteelFilterButton.interactable = true;
            OilFilterButton.interactable = true;
            GoodsFilterButton.interactable = true;
            
            if (statType != StatType.Power)
            {
                button.interactable = false;
            }
            _currentFilter = statType;
            SwitchContent();
        }

        /// <summary>
        /// Example: 2 wagons and Power 4 give 3 wagon tabs labelled 1/4, 2/4 and 3/4, and the third
        /// is marked as an empty slot. With 4 wagons and Power 4 there is no empty slot. The tabs
        /// are created from the last index down, so the highest index comes first among the
        /// children and the locomotive tab comes last.
        /// </summary>
        private void RebuildTabs()
        {
            TabsParent.DestroyChildren();

            int wagonItems = Context.GameModel.TrainModel.Wagons.Count;
            
            // Display one empty slot for new wagon if there is room
            if (wagonItems < Context.GameModel.TrainModel.Power)
            {
                wagonItems++;
            }
            
            _wagonTabs = new List<WarehouseTabBehaviour>(wagonItems);

            // Fill list
            for (int i = 0; i < wagonItems; i++)
            {
                _wagonTabs.Add(null);
            }

            // Instantiate a new tab for all wagons in the train. Display up to total train_power
            for (int i = wagonItems - 1; i >= 0; i--)
            {
                // A copy of the loop variable is needed: the lambda captures one shared i, which
                // would read -1 after the loop.
                int localWagonIndex = i;
                _wagonTabs[i] = Instantiate(TabPrefab, TabsParent).Init(
                    false,
                    $"{i + 1}/{Context.GameModel.TrainModel.Power}",
                    () => SelectTab(localWagonIndex, false), 
                    i >= Context.GameModel.TrainModel.Wagons.Count);  // Empty slot tab
            }
            
            // Add locomotive tab
            _locomotiveTab = Instantiate(TabPrefab, TabsParent).Init(true, "", () => SelectTab(-1, false), false);

            RefreshLeftRightButton();
        }

        /// <summary>
        /// Matches the tab order from RebuildTabs: Right moves toward the locomotive and hides
        /// there, and Left moves toward higher wagon indices and hides on the last tab.
        /// </summary>
        private void RefreshLeftRightButton()
        {
            RightButton.gameObject.SetActive(_currentSelection != -1);
            LeftButton.gameObject.SetActive(_currentSelection < _wagonTabs.Count - 1);
        }

        private void OnLeftButtonClicked()
        {
            if (_currentSelection < _wagonTabs.Count - 1)
            {
                SelectTab(_currentSelection + 1, true);
            }
        }

        private void OnRightButtonClicked()
        {
            if (_currentSelection > -1)
            {
                SelectTab(_currentSelection - 1, true);
            }
        }

        /// <summary>
        /// Returns every pooled list entry after the caller's callback has run.
        /// </summary>
        public override void OnClose()
        {
            _onClose?.Invoke();
            
            LocomotivesLayout.RemoveAllInstances();
            WagonsLayout.RemoveAllInstances();
        }

        /// <summary>
        /// Marks only the chosen tab active. When scrolling, the position is 1 - (index + 1) /
        /// wagon tab count. With 3 wagon tabs, index -1 gives 1 (locomotive end), index 0 gives
        /// 0.667 and index 2 gives 0.
        /// </summary>
        private void SelectTab(int wagonIndex, bool scroll_to)
        {
            if (wagonIndex == -1)
            {
                // Locomotive tab
                _locomotiveTab.SetTabActivity(true);
                _wagonTabs.ForEach(x => x.SetTabActivity(false));
            }
            else
            {
                _locomotiveTab.SetTabActivity(false);
                for (int i = 0; i < _wagonTabs.Count; i++)
                {
                    _wagonTabs[i].SetTabActivity(i == wagonIndex);
                }
            }

            _currentSelection = wagonIndex;

            if (scroll_to)
            {
                 ScrollRectComponent.horizontalNormalizedPosition = 1 - (float)(wagonIndex+1) / (_wagonTabs.Count);
            }
            
            SwitchContent();
            RefreshLeftRightButton();
        }

        public void SwitchContent()
        {
            // Last slot is for locomotive
            if (_currentSelection == -1)
            {
                SwitchToLocomotive();
                return;
            }

            // Remaining slots are for wagons
            SwitchToWagon(_currentSelection);
        }

        /// <summary>
        /// Hides the old Filters group and the wagon views, shows the equipped locomotive, and
        /// fills the pooled list with all warehouse locomotives.
        /// </summary>
        private void SwitchToLocomotive()
        {
            EquippedWagon.gameObject.SetActive(false);
            EquippedLocomotive.gameObject.SetActive(true);
            Filters.SetActive(false);

            EquippedItem = Context.GameModel.TrainModel.Locomotive;
            
            EquippedLocomotive.Init(Context.GameModel.TrainModel.Locomotive, true, null, null);

            WagonList.gameObject.SetActive(false);
            LocomotiveList.gameObject.SetActive(true);
            
            var instances = Context.GameModel.WarehouseModel.Locomotives;
            
            LocomotivesLayout.SetInstances(instances, true);
        }

        /// <summary>
        /// An index at or past the wagon count is the empty slot, so the equipped panel and
        /// EquippedItem get null. With toggles on, a wagon stays if any of its stats has an enabled
        /// flag. For example, with Wood and Coal on, a wagon with either a CargoWood or a CargoCoal
        /// stat is listed.
        /// </summary>
        private void SwitchToWagon(int wagonIndex)
        {
            EquippedWagon.gameObject.SetActive(true);
            EquippedLocomotive.gameObject.SetActive(false);
            Filters.SetActive(false);

            var isEmpty = wagonIndex >= Context.GameModel.TrainModel.Wagons.Count;
            
            EquippedItem = isEmpty ? null : Context.GameModel.TrainModel.Wagons[wagonIndex];
            
            EquippedWagon.Init(isEmpty ? null : Context.GameModel.TrainModel.Wagons[wagonIndex], true, null, null);

            WagonList.gameObject.SetActive(true);
            LocomotiveList.gameObject.SetActive(false);

            var noFilterOn = _showWagonCargoFilter.All(x => x == false);
            var instances = Context.GameModel.WarehouseModel.Wagons;
            if (!noFilterOn)
            {
                instances = instances.Where(wagon => wagon.Stats.Any(x => _showWagonCargoFilter[(int)x.Type])).ToList();
            }
            
            WagonsLayout.SetInstances(instances, true);
        }
        
        /// <summary>
        /// Tab count and labels depend on TrainModel.Power, so the tabs are rebuilt after the
        /// change. The rebuild resets every tab to inactive, which is why the selection is applied
        /// again.
        /// </summary>
        public void SwapLocomotive(Item locomotive)
        {
            Context.GameModel.TrainModel.SetLocomotive(locomotive);

            RebuildTabs();
            SelectTab(_currentSelection, false);
            SwitchContent();
        }
        
        
        /// <summary>
        /// Filling the empty slot adds a wagon. That changes the wagon count, so the tabs are
        /// rebuilt and the same index, now a filled wagon, is reselected. Replacing a wagon keeps
        /// the count, so the tabs stay as they are.
        /// </summary>
        public void SwapWagon(Item wagon)
        {
            var index = _currentSelection;

            // Adding new wagon 
            if (index >= Context.GameModel.TrainModel.Wagons.Count)
            {
                Context.GameModel.TrainModel.AddWagon(wagon);
                RebuildTabs();
                SelectTab(_currentSelection, false);
            }
            else
            {
                Context.GameModel.TrainModel.SwapWagon(index, wagon);
            }

            SwitchContent();
        }
    }
}
