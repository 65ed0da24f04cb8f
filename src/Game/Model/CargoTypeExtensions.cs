/*
 * Maps each cargo kind to the stat type that tracks it, so cargo amounts can be handled wherever
 * stats are used. Any value outside the five listed kinds throws ArgumentOutOfRangeException
 * instead of falling back to a default.
 */
using System;

namespace Game.Model
{
    public static class CargoTypeExtensions
    {
        public static StatType ToStatType(this CargoType cargoType)
        {
            switch (cargoType)
            {
                case CargoType.Wood:
                    return StatType.CargoWood;
                case CargoType.Coal:
                    return StatType.CargoCoal;
                case CargoType.Steel:
                    return StatType.CargoSteel;
                case CargoType.Oil:
                    return StatType.CargoOil;
                case CargoType.Goods:
                    return StatType.CargoGoods;
                default:
                    throw new ArgumentOutOfRangeException(nameof(cargoType), cargoType, null);
            }
        }
    }
}
