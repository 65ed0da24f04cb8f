/*
 * Base for store special-offer popups. Subclasses supply the offer content, the store product id
 * and what to do after a successful purchase. The base handles the countdown text, the buy button,
 * the payment callbacks and loading the price. Init creates a cancellation source that lives as
 * long as the popup; OnClose cancels it, which ends any price polling still waiting.
 */
namespace Game.Behaviour.UI.Popups.SpecialOfferBase
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Game.Model;
    using Game.Presentation;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Utils;

    public abstract partial class SpecialOfferBaseBehaviour : GamePopupBehaviour<PresentationContext>
    {
        public Transform OfferItemsRoot;
        public TMP_Text RemainingTimeText;
        public TMP_Text PriceText;
        public Button BuyButton;
        
        private CancellationTokenSource _cancellationTokenSource;
        private Action _onClose;
        
        protected abstract void OnPaymentSuccessful();
        protected abstract void CreateOffers();
        protected abstract string GetStoreProductId();

        public void Init(Action onClose)
        {
            // The source is created first because RefreshProductPrice below uses its token.
            _cancellationTokenSource = new CancellationTokenSource();
            _onClose = onClose;
            CreateOffers();
            UpdateRemainingTimeText();
            // Buying stays disabled until RefreshProductPrice has a price to show.
            BuyButton.interactable = false;
            BuyButton.SetOnClickListener(OnBuyButtonClicked);
            
            // Replaces the payment manager's callbacks with ones that route success to this
            // popup's OnPaymentSuccessful hook.
            Context.PaymentManager.SetCallbacks
            (
                (product) => PaymentSuccessful(product, OnPaymentSuccessful, Context),
                PaymentFailed
            );
            
            RefreshProductPrice(_cancellationTokenSource.Token);
        }

        public override void OnClose()
        {
            _cancellationTokenSource.Cancel();
            _onClose?.Invoke();
        }

        private void Update()
        {
            // Updates the countdown text every 17th frame instead of on every frame.
            if (Time.frameCount % 17 == 0)
            {
                UpdateRemainingTimeText();
            }
            
            base.Update();
        }
        
        private static void PaymentSuccessful(string product, Action onPaymentSuccessful, PresentationContext context)
        {
            // Product ids that the definitions lookup cannot resolve are logged, and the subclass
            // hook is not called for them.
            var offerDef = context.GameModel.Definitions.GetSpecialOfferGemDefinitionByStoreId(product);
            if (offerDef == null)
            {
                Debug.LogError("Invalid product: " + product);
                return;
            }

            onPaymentSuccessful.Invoke();
        }

        private static void PaymentFailed(string product)
        {
            FloatingNotificationTextProvider.ShowText("Purchase failed.");
        }
        
        private void OnBuyButtonClicked()
        {
            Context.PaymentManager.Payments.Buy(GetStoreProductId());
        }
        
        /// <summary>
        /// Checks every 500 ms until payments are initialized, then shows the price and enables
        /// buying. Cancelling the token throws TaskCanceledException out of Task.Delay, which ends
        /// the method without touching the UI.
        /// </summary>
        private async void RefreshProductPrice(CancellationToken cancellationToken)
        {
            while (!Context.PaymentManager.Payments.IsInitialized)
            {
                try
                {
                    await Task.Delay(500, cancellationToken);
                }
                catch (TaskCanceledException)
                {
                    return;
                }
            }
            
            PriceText.text = Context.PaymentManager.Payments.GetPriceText(GetStoreProductId());
            BuyButton.interactable = true;
        }
    }
}
