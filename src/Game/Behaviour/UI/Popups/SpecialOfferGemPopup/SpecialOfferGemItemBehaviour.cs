/*
 * One gem pack entry in the gem offer popup. It shows the pack's title, icon, base and extra
 * reward amounts and an optional badge, and it buys its own store product when clicked.
 */
namespace Game.Behaviour.UI.Popups.SpecialOfferGemPopup
{
    using System.Threading;
    using System.Threading.Tasks;
    using Game.Model;
    using Game.Presentation;
    using DalleMex.Common;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Utils;

    public class SpecialOfferGemItemBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public TMP_Text TitleText;
        public Image OfferIcon;
        public TMP_Text RewardBaseAmount;
        public TMP_Text RewardExtraAmount;
        public TMP_Text PriceText;
        public GameObject BadgeRoot;
        public TMP_Text BadgeText;
        public Button BuyButton;
        
        private SpecialOfferGemDefinition _definition;

        /// <summary>
        /// The token comes from the owning popup, so closing that popup also stops this entry's
        /// price polling.
        /// </summary>
        public void Init(SpecialOfferGemDefinition definition, CancellationToken cancellationToken)
        {
            _definition = definition;
            TitleText.text = definition.Title;
            OfferIcon.sprite = Context.AssetManager.GetSprite(definition.Sprite);
            RewardBaseAmount.text = definition.RewardBaseAmount.ToString();
            RewardExtraAmount.text = definition.RewardExtraAmount.ToString();
            // The badge is hidden when its text is null or empty.
            BadgeRoot.SetActive(!string.IsNullOrEmpty(definition.BadgeText));
            BadgeText.text = definition.BadgeText;
            // Buying stays disabled until the store price is known.
            BuyButton.interactable = false;
            BuyButton.SetOnClickListener(OnBuyButtonClicked);
            RefreshProductPrice(cancellationToken);
        }

        private void OnBuyButtonClicked()
        {
            Context.PaymentManager.Payments.Buy(_definition.StoreProductId);
        }
        
        /// <summary>
        /// Checks every 500 ms until payments are initialized. A cancelled token ends the wait
        /// through TaskCanceledException before the UI is touched. Afterwards the price for this
        /// pack's product id is shown and the button is enabled.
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
}
