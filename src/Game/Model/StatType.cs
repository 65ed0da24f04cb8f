namespace Game.Model
{
    /// <summary>
    /// The cargo stats sit 5 above their CargoType, in the same order.
    /// </summary>
    public enum StatType
    {
        Power,
        Speed,
        Durability,
        DurabilityLoss,
        CargoBonus,
        CargoWood,
        CargoCoal,
        CargoSteel,
        CargoOil,
        CargoGoods
    }
}
