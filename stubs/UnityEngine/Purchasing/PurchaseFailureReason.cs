// Stand-in for Unity IAP's PurchaseFailureReason (UnityEngine.Purchasing), used by the game's PaymentManager.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        PaymentDeclined
    }
}
