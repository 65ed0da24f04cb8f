/*
 * Draws one reward entry with its name, icon and rarity badge, choosing between the locomotive and
 * wagon definitions of the item.
 */
namespace Game.Behaviour.UI.Popups.MultipleItemsRewardReceivedPopup
{
    using Game.Behaviour.UI.Popups.SpecialOfferBase;
    using Game.Model;
    using Game.Presentation;
    using DalleMex.Common;
    using TMPro;
    using UnityEngine.UI;

    public class UISimpleItemElementBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public TMP_Text Title;
        public Image Icon;
        public UIRarityBehaviour Rarity;

        public void Init(Item item)
        {
            // For a locomotive the name and sprite come from LocoDef; otherwise they come from
            // WagonDef. Rarity is set the same way in both cases.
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
            
            Rarity.Init(item.Rarity);
        }

    }
}
