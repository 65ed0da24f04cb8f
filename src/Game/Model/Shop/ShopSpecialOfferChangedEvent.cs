using DalleMex.Common;

namespace Game.Model.Shop
{
    /// <summary>
    /// Raised when the daily special offer is created or cleared.
    /// </summary>
    public struct ShopSpecialOfferChangedEvent : IEvent
    {
    }
}
