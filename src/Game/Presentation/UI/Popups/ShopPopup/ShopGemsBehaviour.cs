/*
 * Shows one gem pack offer per ShopGemOfferBehaviour and grants gems when a pack is claimed or
 * bought. ShopGemsBehaviour initialises each element of OfferElements and registers the shared
 * store callbacks. Each offer looks up its GemShopDefinition by GemOfferId in Init. Video offers
 * claim through VideoButton. Real-money offers enter RealMoneyState and keep BuyButton disabled
 * until the payment service can report a price. A purchase is started per offer with its store
 * product id, but the result comes back through PaymentManager, which maps the id back to a
 * definition. Init must run before Update, because Update reads the definition.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Game.Behaviour.UI;
using Game.Behaviour.UI.Popups.RewardReceivedPopup;
using Game.Model;
using DalleMex.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Game.Presentation.UI.Popups.ShopPopup
{
    public partial class ShopGemOfferBehaviour : PixelUnityBehavior<PresentationContext>
    {
        /// <summary>
        /// Key passed to GetGemShopDefinition in Init; it selects the gem amount, the store product
        /// id and whether this is a video offer.
        /// </summary>
        public int GemOfferId;
        [Header("Controls")]
        public TMP_Text GemAmountText;
        public Button BuyButton;
        public TMP_Text PriceText;
        
        public TMP_Text AvailableInText;
        public Button VideoButton;
        
        [Header("State machine")]
        public StateMachineComponent StateMachine;
        public string RealMoneyState = "RealMoney";
        public string VideoAvailableState = "VideoAvailable";
        public string VideoWaitState = "VideoWait";
        
        private GemShopDefinition _definition;
        
        public void Init(CancellationToken cancellationToken)
        {
            _definition = Context.GameModel.Definitions.GetGemShopDefinition(GemOfferId);
            
            GemAmountText.text = _definition.GemAmount.ToString();

            if (_definition.IsVideoOffer)
            {
                VideoButton.interactable = false;
                VideoButton.SetOnClickListener(OnVideoButtonClicked);
                RefreshVideoAvailableIn();
            }
            else
            {
                StateMachine.SetState(RealMoneyState);
                BuyButton.interactable = false;
                BuyButton.SetOnClickListener(OnBuyButtonClicked);
                RefreshProductPrice(cancellationToken);
            }           
        }

        private void Update()
        {
            // Refreshes only on every 23rd frame, not on each frame; at 60 frames per second that
            // is about 2.6 refreshes a second.
            if (Time.frameCount % 23 == 0 && _definition.IsVideoOffer)
            {
                RefreshVideoAvailableIn();
            }
        }
        
        private void OnVideoButtonClicked()
        {
            VideoButton.interactable = false;
            OnVideoRewardClaimed();
        }

        private void OnVideoRewardClaimed()
        {
            VideoButton.interactable = true;
            
            // The same AddGemPack call is used for store purchases in
            // ShopGemsBehaviour.PaymentSuccessful.
            Context.GameModel.WarehouseModel.AddGemPack(_definition);
            // The wait starts now, so the button shows it at once instead of at the next refresh.
            RefreshVideoAvailableIn();
            Context.PopupManager.Open<RewardReceivedPopupBehaviour>().InitGems(_definition.GemAmount);
        }

        private void OnVideoRewardFailed(string message)
        {
            VideoButton.interactable = true;
            Log.Error("Video reward failed: " + message);
            FloatingNotificationTextProvider.ShowText("No video ad available.", 2f);
        }
        
        private void OnBuyButtonClicked()
        {
            // Only starts the purchase; gems are granted later, when the PaymentManager success
            // callback fires.
            Context.PaymentManager.Payments.Buy(_definition.StoreProductId);
        }
        
        /// <summary>
        /// Nothing awaits this async void method. It polls IsInitialized every 500 ms. If the token
        /// is cancelled during a wait, the TaskCanceledException ends the method without touching
        /// the UI. Once payments are initialised, the price is shown and the buy button is enabled.
        /// If they never initialise and nothing cancels the token, the polling goes on.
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
            
            PriceText.text = Context.PaymentManager.Payments.GetPriceText(_definition.StoreProductId);
            BuyButton.interactable = true;
        }
    }
    
    public class ShopGemsBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public ShopGemOfferBehaviour[] OfferElements;
        
        /// <summary>
        /// Every offer gets the same token, so a single cancel stops all pending price waits. The
        /// success lambda passes Context explicitly because the handlers are static.
        /// </summary>
        public void Init(CancellationToken cancellationToken)
        {
            foreach (var offerElement in OfferElements)
            {
                offerElement.Init(cancellationToken);
            }
            
            Context.PaymentManager.SetCallbacks(
                product => PaymentSuccessful(product, Context),
                PaymentFailed);
        }

        /// <summary>
        /// Maps the store product id back to its gem definition. An unknown id is logged and grants
        /// nothing. Otherwise the pack is added and the reward popup shows its amount.
        /// </summary>
        private static void PaymentSuccessful(string product, PresentationContext context)
        {
            var giftData = context.GameModel.Definitions.GetGemShopDefinitionByStoreId(product);
            if (giftData == null)
            {
                Debug.LogError("Invalid product: " + product);
                return;
            }
            
            context.GameModel.WarehouseModel.AddGemPack(giftData);
            context.PopupManager.Open<RewardReceivedPopupBehaviour>().InitGems(giftData.GemAmount);
        }
        
        private static void PaymentFailed(string _)
        {
            FloatingNotificationTextProvider.ShowText("Purchase failed.", 2f);
        }
    }

}
