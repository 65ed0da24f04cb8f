/*
 * Sets up in-app purchases through SimplePayments for three fixed product ids as soon as the
 * manager is constructed. Initialization outcomes are only logged. Each purchase success or
 * failure is logged and then forwarded to the single pair of handlers last given to SetCallbacks;
 * before that call, results are only logged.
 */
using System;
using System.Collections.Generic;
using DalleMex.SimplePayments;
using UnityEngine.Purchasing;


namespace Game.Presentation.Managers
{
    public class PaymentManager
    {
        private readonly PresentationContext _context;
        private SimplePayments _payments;

        private Action<string> _onPaymentSuccessful;
        private Action<string> _onPaymentFailed;

        public SimplePayments Payments => _payments;

        public PaymentManager(PresentationContext context)
        {
            _context = context;

            Init();
        }

        private void Init()
        {
            List<string> productIds = new List<string>
            {
                $"pack_1",
                $"pack_2",
                $"pack_3",
            };
            
            _payments = new SimplePayments(productIds, new SimplePayments.Callbacks
            {
                OnInitializationSucceededCallback = OnInitializationSucceeded,
                OnInitializationFailedCallback = OnInitializationFailed,
                OnPaymentSucceededCallback = OnPaymentSucceeded,
                OnPaymentFailedCallback = OnPaymentFailed
            });
        }

        /// <summary>
        /// Replaces any earlier handlers; passing null for one of them stops forwarding for that
        /// outcome.
        /// </summary>
        public void SetCallbacks(Action<string> paymentSuccessful, Action<string> paymentFailed)
        {
            _onPaymentSuccessful = paymentSuccessful;
            _onPaymentFailed = paymentFailed;
        }

        private void OnInitializationSucceeded()
        {
            Log.Debug("Payments initialization successful.");
        }

        private void OnInitializationFailed(InitializationFailureReason reason)
        {
            // The reason's numeric value is used as an index into the enum's declared names to get
            // printable text.
            Log.Error("Payments initialization failed: " + Enum.GetNames(typeof(InitializationFailureReason))[(int)reason]);
        }

        private void OnPaymentSucceeded(string productId)
        {
            Log.Debug("Payment successful. Product id: " + productId);

            // Hands the handler the store product id, which can be matched against the
            // StoreProductId values in the definitions.
            _onPaymentSuccessful?.Invoke(productId);
        }

        private void OnPaymentFailed(string productId, PurchaseFailureReason reason)
        {
            Log.Error("Payment failed, product id: " + productId + "  reason: " + Enum.GetNames(typeof(PurchaseFailureReason))[(int)reason]);

            _onPaymentFailed?.Invoke(productId);
        }
    }
}
