/*
 * Single reward popup that shows either a locomotive or wagon item, or an amount of gems with the
 * gem cargo icon.
 */
namespace Game.Behaviour.UI.Popups.RewardReceivedPopup
{
    using Game.Model;
    using Game.Presentation;
    using TMPro;
    using UnityEngine.UI;

    public class RewardReceivedPopupBehaviour : GamePopupBehaviour<PresentationContext>
    {
        public TMP_Text Title;
        public Image Icon;

        public void InitItem(Item item)
        {
            // A non-null LocoDef selects the locomotive; otherwise the wagon definition is used.
            if (item.LocoDef != null)
            {
                Icon.sprite = Context.AssetManager.GetSprite(item.LocoDef.AssetName);
                Title.text = item.LocoDef.Name;
            }
            else
            {
                Icon.sprite = Context.AssetManager.GetSprite(item.WagonDef.AssetName);
                Title.text = item.WagonDef.Name;
            }
        }
        
        public void InitGems(int amount)
        {
            Icon.sprite = Context.AssetManager.GetCargoSprite(CargoType.Gem);
            Title.text = amount.ToString();
        }

        /// <summary>
        /// Overridden with an empty body, so this popup runs nothing of its own when it closes.
        /// </summary>
        public override void OnClose()
        {
        }
    }
}
