/*
 * Explains a single stat with its display name and icon from the asset manager, plus a fixed
 * English description for each stat.
 */
namespace Game.Behaviour.UI.Popups.StatInfoPopup
{
    using Game.Behaviour.UI.Popups;
    using Game.Model;
    using Game.Presentation;
    using TMPro;
    using UnityEngine.UI;

    public class StatInfoPopupBehaviour : GamePopupBehaviour<PresentationContext>
    {
        public TMP_Text Title;
        public Image Icon;
        public TMP_Text Content;

        public void Init(StatType stat)
        {
            Title.text = Context.AssetManager.GetStatName(stat);
            Icon.sprite = Context.AssetManager.GetStatSprite(stat);

            // Starts empty, so stats without a case below leave the content text blank.
            var statInfo = "";
            switch (stat)
            {
                case StatType.Power:
                    // Power text: the wagon count the train can pull, made up of driver plus
                    // locomotive power.
                    statInfo =
                        "Power: Number of wagons your train can pull. " +
                        "Total Power is a combination of driver's power + locomotive's power.";
                    break;
                case StatType.Speed:
                    // Speed text: how fast distance is covered, which leads to earlier power-ups.
                    statInfo =
                        "Speed: how fast you train covers Distance. " +
                        "The sooner you cover required Distance, the sooner you can Power Up and gain permanent upgrades. " +
                        "Some locomotives boost this attribute.";
                    break;
                case StatType.Durability:
                    // Durability text: how much wear the train can take before it breaks down.
                    statInfo =
                        "Durability: hom much Wear can your train take before it breaks down. " +
                        "Some locomotives boost this attribute.";
                    break;
                case StatType.DurabilityLoss:
                    // Wear text: how fast the train loses durability; it grows with level and
                    // cannot be upgraded.
                    statInfo =
                        "Wear: how fast your train loses durability. " +
                        "This attribute increases with level and cannot be upgraded. " +
                        "Some locomotives modify this attribute.";
                    break;
                case StatType.CargoBonus:
                    // Cargo text: the general resource generation rate, applied to each resource
                    // equally; individual wagons and locomotives can add more per resource.
                    statInfo =
                        "Cargo: how fast your train generates resources. " +
                        "This attribute is applied to each resource equally. " +
                        "Some wagons and locomotives boost individual resources even further.";
                    break;
            }

            Content.text = statInfo;
        }
    }
}
