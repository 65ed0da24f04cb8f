/*
 * Gem special-offer popup that builds one purchasable entry for each gem definition and shows a
 * countdown. A successful payment expires the offer, credits the gems, shows a reward popup and
 * closes this popup. The cancellation source is shared by all entries' price polling and is
 * cancelled when the popup closes.
 */
namespace Game.Behaviour.UI.Popups.SpecialOfferGemPopup
{
    using System;
    using System.Threading;
    using Game.Behaviour.UI.Popups.RewardReceivedPopup;
    using Game.Behaviour.UI.Popups.SpecialOfferBase;
    using Game.Model;
    using Game.Presentation;
    using TMPro;
    using UnityEngine;
    using Utils;

    public partial class SpecialOfferGemPopupBehaviour : GamePopupBehaviour<PresentationContext>
    {
        public Transform OfferItemsRoot;
        public TMP_Text RemainingTimeText;
        // prefabs
        public SpecialOfferGemItemBehaviour OfferItemPrefab;

        private CancellationTokenSource _cancellationTokenSource;
        private Action _onClose;

        public void Init(Action onClose)
        {
            // Created before CreateOffers, because every entry receives its token.
            _cancellationTokenSource = new CancellationTokenSource();
            _onClose = onClose;
            CreateOffers();
            UpdateRemainingTimeText();
            
            // Replaces the payment manager's callbacks. The success handler is static and gets the
            // context passed in explicitly.
            Context.PaymentManager.SetCallbacks
            (
                (product) => PaymentSuccessful(product, Context),
                PaymentFailed
            );
        }

        public override void OnClose()
        {
            _cancellationTokenSource.Cancel();
            _onClose?.Invoke();
        }

        private void Update()
        {
            if (Time.frameCount % 17 == 0)
            {
                UpdateRemainingTimeText();
            }
            
            base.Update();
        }

        private void CreateOffers()
        {
            // Removes entries from an earlier Init so offers are not duplicated.
            OfferItemsRoot.DestroyChildren();
            foreach (var offer in Context.GameModel.Definitions.GetSpecialOfferGemDefinitions())
            {
                Instantiate(OfferItemPrefab, OfferItemsRoot).Init(offer, _cancellationTokenSource.Token);
            }
        }
        
        private static void PaymentSuccessful(string product, PresentationContext context)
        {
            // Unknown store ids are logged and nothing is granted.
            var offerDef = context.GameModel.Definitions.GetSpecialOfferGemDefinitionByStoreId(product);
            if (offerDef == null)
            {
                Debug.LogError("Invalid product: " + product);
                return;
            }
            
            // Order of steps: expire the offer, add the gem pack, open the reward popup, then
            // close this popup. The reward shows base plus extra; for example, 100 + 20 = 120.
            context.GameModel.ShopModel.ExpireSpecialOffer();
            context.GameModel.WarehouseModel.AddSpecialOfferGemPack(offerDef);
            var rewardPopup = context.PopupManager.Open<RewardReceivedPopupBehaviour>();
            rewardPopup.InitGems(offerDef.RewardBaseAmount + offerDef.RewardExtraAmount);
            // Being static, the handler finds this popup through the popup manager; ?. skips the
            // close if the popup is no longer open.
            context.PopupManager.Get<SpecialOfferGemPopupBehaviour>()?.OnClosePopup();
        }

        private static void PaymentFailed(string product)
        {
            FloatingNotificationTextProvider.ShowText("Purchase failed.");
        }
    }
}
