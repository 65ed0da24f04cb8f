/*
 * Gives the presentation the game model's sub-models, its definitions, command processor and event
 * aggregator, plus a save call. The player model is reached only through its read-only interface.
 */
using DalleMex.Common;
using Game.Model.Player;
using Game.Model.Shop;

namespace Game.Model
{
    /// <summary>
    /// What the presentation sees of the game model.
    /// </summary>
    public interface IGameModelContext
    {
        TrainModel TrainModel { get; }
        WarehouseModel WarehouseModel { get; }
        ShopModel ShopModel { get; }
        IReadOnlyPlayerModel PlayerModelReadOnly { get; }
        Definitions Definitions { get; }
        CommandProcessor<GameModelContext> CommandProcessor { get; }
        EventAggregator EventAggregator { get; }

        void SaveModel();
    }
}
