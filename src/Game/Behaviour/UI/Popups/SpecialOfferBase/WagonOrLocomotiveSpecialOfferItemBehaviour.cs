/*
 * Shows one offered locomotive or wagon: its name and icon, a background tinted by rarity, the
 * rarity badge and the stats block.
 */
namespace Game.Behaviour.UI.Popups.SpecialOfferBase
{
    using Game.Model;
    using Game.Presentation;
    using DalleMex.Common;
    using TMPro;
    using UnityEngine.UI;

    public class WagonOrLocomotiveSpecialOfferItemBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public TMP_Text Title;
        public Image Background;
        public UIConfigBehaviour Config;
        public Image Icon;
        public UIRarityBehaviour Rarity;
        public UIStatsBehaviour Stats;

        public void Init(Item item)
        {
            // IsLoco decides whether the name and sprite come from LocoDef or WagonDef. The rarity
            // colour, badge and stats are then set up the same way for both.
            if (item.IsLoco)
            {
                Title.text = item.LocoDef.Name;
                Icon.sprite = Context.AssetManager.GetSprite(item.LocoDef.AssetName);
            }
            else
            {
                Title.text = item.WagonDef.Name;
                Icon.sprite = Context.AssetManager.GetSprite(item.WagonDef.AssetName);
            }
            
            Background.color = Config.GetRarityColor(item.Rarity);
            Rarity.Init(item.Rarity);
            Stats.Init(item);
        }
    }
}
