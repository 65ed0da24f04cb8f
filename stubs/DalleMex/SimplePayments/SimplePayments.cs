// Stand-in for the maker's SimplePayments (DalleMex.SimplePayments): a billing stand-in that answers every purchase unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using UnityEngine.Purchasing;

namespace DalleMex.SimplePayments
{
    public class SimplePayments
    {
        public class Callbacks
        {
            public Action OnInitializationSucceededCallback;
            public Action<InitializationFailureReason> OnInitializationFailedCallback;
            public Action<string> OnPaymentSucceededCallback;
            public Action<string, PurchaseFailureReason> OnPaymentFailedCallback;
        }

        /// <summary>
        /// The store's answer to a purchase of a product id: true = paid. It answers "not paid";
        /// only test code replaces it.
        /// </summary>
        public static Func<string, bool> StoreAnswer = productId => false;

        /// <summary>
        /// The store's catalogue: price in EUR per product id.
        /// </summary>
        private static readonly Dictionary<string, decimal> Catalogue = new Dictionary<string, decimal>
        {
            { "pack_1", 1.99m },
            { "pack_2", 3.99m },
            { "pack_3", 7.99m }
        };

        private readonly Callbacks _callbacks;
        private readonly SynchronizationContext _syncContext;
        private readonly Dictionary<string, string> _prices = new Dictionary<string, string>();

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// The store answers later: on the frame loop when there is one, else at once.
        /// </summary>
        public SimplePayments(List<string> productIds, Callbacks callbacks)
        {
            _callbacks = callbacks;
            _syncContext = SynchronizationContext.Current;
            Later(() => Initialize(productIds));
        }

        /// <summary>
        /// The price text of a listed product, or an empty string.
        /// </summary>
        public string GetPriceText(string productId)
        {
            return productId != null && _prices.TryGetValue(productId, out var text) ? text : string.Empty;
        }

        public void Buy(string productId)
        {
            Later(() =>
            {
                if (!IsInitialized)
                {
                    _callbacks.OnPaymentFailedCallback?.Invoke(productId, PurchaseFailureReason.PurchasingUnavailable);
                }
                else if (productId == null || !_prices.ContainsKey(productId))
                {
                    _callbacks.OnPaymentFailedCallback?.Invoke(productId, PurchaseFailureReason.ProductUnavailable);
                }
                else if (StoreAnswer(productId))
                {
                    _callbacks.OnPaymentSucceededCallback?.Invoke(productId);
                }
                else
                {
                    _callbacks.OnPaymentFailedCallback?.Invoke(productId, PurchaseFailureReason.PaymentDeclined);
                }
            });
        }

        private void Initialize(List<string> productIds)
        {
            foreach (var productId in productIds)
            {
                if (Catalogue.TryGetValue(productId, out var price))
                {
                    _prices[productId] = price.ToString("0.00", CultureInfo.InvariantCulture) + " EUR";
                }
            }
            if (_prices.Count == 0)
            {
                _callbacks.OnInitializationFailedCallback?.Invoke(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            IsInitialized = true;
            _callbacks.OnInitializationSucceededCallback?.Invoke();
        }

        private void Later(Action action)
        {
            if (_syncContext != null)
            {
                _syncContext.Post(_ => action(), null);
            }
            else
            {
                action();
            }
        }
    }
}
