// Stand-in for Unity IAP's InitializationFailureReason (UnityEngine.Purchasing), used by the game's PaymentManager.
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }
}
