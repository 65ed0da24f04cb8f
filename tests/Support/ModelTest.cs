using Game.Model;
using Game.Model.Player;

namespace Tests.Support
{
    /// <summary>
    /// The game model alone, as GameModelContext builds it.
    /// </summary>
    public abstract class ModelTest : EngineTest
    {
        protected readonly GameModelContext Model;

        /// <summary>
        /// Built after the engine is reset, so no earlier test's save is loaded.
        /// </summary>
        protected ModelTest()
        {
            Model = new GameModelContext();
        }

        protected WarehouseModel Warehouse => Model.WarehouseModel;

        protected TrainModel Train => Model.TrainModel;
    }
}
