namespace Game.Model
{
    /// <summary>
    /// The five materials the train carries, then gems. The values index WarehouseData.CargoAmounts.
    /// </summary>
    public enum CargoType
    {
        Wood,
        Coal,
        Steel,
        Oil,
        Goods,
        Gem
    }
}
