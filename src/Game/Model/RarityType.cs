namespace Game.Model
{
    /// <summary>
    /// Rarity chance lists are given in this order.
    /// </summary>
    public enum RarityType
    {
        Common,
        Rare,
        Unique,
        Epic,
        Legendary
    }
}
