/*
 * Fills one stat row with the asset manager's sprite and display name for the stat type. The value
 * is shown as a plain integer.
 */
using Game.Model;
using DalleMex.Common;
using TMPro;
using UnityEngine.UI;

namespace Game.Presentation.UI.Elements
{
    /// <summary>
    /// One train stat row: icon, name and value.
    /// </summary>
    public class TrainStatListItemBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public Image Icon;
        public TMP_Text NameText;
        public TMP_Text ValueText;

        public void Init(StatType statType, int value)
        {
            Icon.sprite = Context.AssetManager.GetStatSprite(statType);
            NameText.text = Context.AssetManager.GetStatName(statType);
            // Unlike the material list item, this row adds no plus sign or unit to the value.
            ValueText.text = value.ToString();
        }
    }
}
