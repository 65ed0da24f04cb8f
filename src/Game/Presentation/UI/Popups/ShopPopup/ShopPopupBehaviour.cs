/*
 * Shop popup with two tabs that switch between a rolling stock panel and a gem panel through
 * ShopTypeStateMachine. It owns a cancellation source, and its token lets pending gem price
 * lookups stop when the popup closes.
 */
using System;
using Game.Behaviour.UI;
using Game.Presentation.UI.Elements;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Presentation.UI.Popups.ShopPopup
{
    public class ShopPopupBehaviour : GamePopupBehaviour<PresentationContext>
    {
        public ShopGemsBehaviour GemsPanel;
        public ShopRollingStockBehaviour RollingStockPanel;
        public WindowTabBehaviour[] Tabs;

        public StateMachineComponent ShopTypeStateMachine;
        public string RollingStackState = "RollingStack";
        public string GemShopState = "GemShop";
        
        
        private Action _onClose;
        private int _currentTab;
        private System.Threading.CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// A new token source is created on every Init. SwitchTab runs before the panels are
        /// initialised, so the chosen tab is visible at once. Tabs must hold at least two entries.
        /// </summary>
        public void Init(int selectTab, Action onClose)
        {
            _cancellationTokenSource = new System.Threading.CancellationTokenSource();
            _onClose = onClose;

            Tabs[0].Init(()=>SwitchTab(0));
            Tabs[1].Init(()=>SwitchTab(1));
            
            SwitchTab(selectTab);
            
            RollingStockPanel.Init();
            GemsPanel.Init(_cancellationTokenSource.Token);
        }

        /// <summary>
        /// Cancelling first ends any price polling in the gem offers before the caller's close
        /// callback runs.
        /// </summary>
        public override void OnClose()
        {
            _cancellationTokenSource.Cancel();
            _onClose?.Invoke();
        }

        private void Update()
        {
            base.Update();
        }
        
        /// <summary>
        /// Tab 0 selects the rolling stock state and any other value selects the gem shop. For
        /// example, SwitchTab(2) marks neither tab active but still shows the gem shop.
        /// </summary>
        private void SwitchTab(int tab)
        {
            _currentTab = tab;
            
            Tabs[0].SetTabActivity(tab == 0);
            Tabs[1].SetTabActivity(tab == 1);

            ShopTypeStateMachine.SetState(_currentTab == 0 ? RollingStackState : GemShopState);
        }
    }
}
