/*
 * Shows per-minute income for five cargo types (wood, coal, steel, oil and goods) in a panel of
 * list items. Init optionally turns on filtering for each item and routes its toggle back to one
 * shared callback tagged with that item's cargo type. After that, Update refreshes the figures
 * from the train model every third frame, so the panel follows the train's cargo values without
 * updating on every frame.
 */
namespace Game.Behaviour.UI.Panels
{
    using System;
    using Game.Model;
    using Game.Presentation;
    using Game.Presentation.UI.Elements;
    using DalleMex.Common;
    using UnityEngine;

    public class IncomeMaterialsPanelBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public MaterialInfoListItemBehaviour MaterialWood;
        public MaterialInfoListItemBehaviour MaterialCoal;
        public MaterialInfoListItemBehaviour MaterialSteel;
        public MaterialInfoListItemBehaviour MaterialOil;
        public MaterialInfoListItemBehaviour MaterialGoods;

        /// <summary>
        /// Each lambda captures its own fixed cargo type, so one callback can tell which item was
        /// toggled. Because of the ?. call, a null filterCallback is simply ignored. Refresh runs
        /// at the end so the values are correct on the first frame, before Update starts.
        /// </summary>
        public void Init(bool enableFiltering, Action<CargoType, bool> filterCallback)
        {
            MaterialWood.Filtering(enableFiltering, (on) => filterCallback?.Invoke(CargoType.Wood, on));
            MaterialCoal.Filtering(enableFiltering, (on) => filterCallback?.Invoke(CargoType.Coal, on));
            MaterialSteel.Filtering(enableFiltering, (on) => filterCallback?.Invoke(CargoType.Steel, on));
            MaterialOil.Filtering(enableFiltering, (on) => filterCallback?.Invoke(CargoType.Oil, on));
            MaterialGoods.Filtering(enableFiltering, (on) => filterCallback?.Invoke(CargoType.Goods, on));

            Refresh();
        }

        public void Update()
        {
            // Refreshes only on frames whose count divides by 3; for example, frame 300 refreshes
            // while frames 301 and 302 return early.
            if (Time.frameCount % 3 != 0)
            {
                return;
            }

            Refresh();
        }
        
        /// <summary>
        /// Reads each cargo type's current value from the train model and passes it to the matching
        /// item as a per-minute figure.
        /// </summary>
        private void Refresh()
        {
            MaterialWood.InitPerMinute(CargoType.Wood, Context.GameModel.TrainModel.GetCargo(CargoType.Wood));
            MaterialCoal.InitPerMinute(CargoType.Coal, Context.GameModel.TrainModel.GetCargo(CargoType.Coal));
            MaterialSteel.InitPerMinute(CargoType.Steel, Context.GameModel.TrainModel.GetCargo(CargoType.Steel));
            MaterialOil.InitPerMinute(CargoType.Oil, Context.GameModel.TrainModel.GetCargo(CargoType.Oil));
            MaterialGoods.InitPerMinute(CargoType.Goods, Context.GameModel.TrainModel.GetCargo(CargoType.Goods));
        }

    }
}
