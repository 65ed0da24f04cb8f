/*
 * Root model context that builds and owns the game's shared model state: a command processor, the
 * loaded definitions, and the player, train, warehouse and shop models. The constructor performs
 * all setup in a fixed order, and SaveModel persists part of that state on request.
 */
using Game.Model.Player;
using Game.Model.Shop;
using DalleMex.Common;
using UnityEngine;

namespace Game.Model

{
    public class GameModelContext : ModuleContext<AFKTrain>, IGameModelContext
    {
        private CommandProcessor<GameModelContext> _commandProcessor;
        public TrainModel TrainModel { get; private set; }
        public WarehouseModel WarehouseModel { get; private set; }
        public ShopModel ShopModel { get; private set; }
        public PlayerModel PlayerModel;
        public IReadOnlyPlayerModel PlayerModelReadOnly => PlayerModel;

        public Definitions Definitions { get; }
        public CommandProcessor<GameModelContext> CommandProcessor => _commandProcessor;

        EventAggregator IGameModelContext.EventAggregator => base.EventAggregator;


        public GameModelContext()
        {
            
            // The command processor is created first, before the definitions and the models.
            InitCommands();

            Definitions = new Definitions();

            // Runs after Definitions is assigned, so each model that receives this context can
            // already reach the loaded tables.
            ConstructModelManagers();
        }

        public void InitCommands()
        {
            _commandProcessor = new CommandProcessor<GameModelContext>(this);
        }

        private void ConstructModelManagers()
        {            
            PlayerModel = new PlayerModel(this);   
            TrainModel = new TrainModel(this);
            WarehouseModel = new WarehouseModel(this);
            ShopModel = new ShopModel(this);

            Log.Debug("Model Managers have been constructed");
        }

        protected override void Init()
        {
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// Saves the train, warehouse and shop models, in that order.
        /// </summary>
        public void SaveModel()
        {
            TrainModel.SaveModel();
            WarehouseModel.SaveModel();
            ShopModel.SaveModel();
        }

    }
}
