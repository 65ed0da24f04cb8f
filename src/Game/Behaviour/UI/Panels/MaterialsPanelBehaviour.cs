/*
 * Shows the warehouse amount of each of six cargo types in its own list item. The items are filled
 * once on Init and then refreshed from Update. Every amount is read from the warehouse model
 * through the shared presentation context, so that context's game model must be set before Init
 * runs.
 */
using Game.Model;
using Game.Presentation;
using Game.Presentation.UI.Elements;
using DalleMex.Common;
using UnityEngine;

namespace Game.Behaviour.UI.Panels
{
    public class MaterialsPanelBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public MaterialInfoListItemBehaviour MaterialWood;
        public MaterialInfoListItemBehaviour MaterialCoal;
        public MaterialInfoListItemBehaviour MaterialSteel;
        public MaterialInfoListItemBehaviour MaterialOil;
        public MaterialInfoListItemBehaviour MaterialGoods;
        public MaterialInfoListItemBehaviour MaterialGem;

        public void Init()
        {
            Refresh();
        }

        public void Update()
        {
            // Refresh runs only on frames whose count is a multiple of 17. Amounts shown can
            // therefore lag the model by up to 16 frames.
            if (Time.frameCount % 17 == 0) {
                Refresh();
            }
        }

        /// <summary>
        /// Tooltips are only switched on here; nothing in this class switches them back off.
        /// </summary>
        public void EnableTooltips()
        {
            MaterialWood.Tooltip(true);
            MaterialCoal.Tooltip(true);
            MaterialSteel.Tooltip(true);
            MaterialOil.Tooltip(true);
            MaterialGoods.Tooltip(true);
            MaterialGem.Tooltip(true);
        }

        private void Refresh()
        {
            // Each item gets its cargo type together with that type's current warehouse amount, so
            // one item can be repointed at another type by changing both arguments.
            MaterialWood.InitAmount(CargoType.Wood, Context.GameModel.WarehouseModel.GetCargoAmount(CargoType.Wood));
            MaterialCoal.InitAmount(CargoType.Coal, Context.GameModel.WarehouseModel.GetCargoAmount(CargoType.Coal));
            MaterialSteel.InitAmount(CargoType.Steel, Context.GameModel.WarehouseModel.GetCargoAmount(CargoType.Steel));
            MaterialOil.InitAmount(CargoType.Oil, Context.GameModel.WarehouseModel.GetCargoAmount(CargoType.Oil));
            MaterialGoods.InitAmount(CargoType.Goods, Context.GameModel.WarehouseModel.GetCargoAmount(CargoType.Goods));
            MaterialGem.InitAmount(CargoType.Gem, (int) Context.GameModel.WarehouseModel.GetCargoAmount(CargoType.Gem));
        }
    }
}
