/*
 * Shows a title and a list of rarity chances as percentages in fixed text slots.
 */
namespace Game.Behaviour.UI.Popups.OfferRarityChancesPopup
{
    using System.Collections.Generic;
    using Game.Presentation;
    using TMPro;

    public class OfferRarityChancesPopupBehaviour : GamePopupBehaviour<PresentationContext>
    {
        public TMP_Text Title;
        public TMP_Text[] RarityText;

        public void Init(string title, List<int> rarities)
        {
            Title.text = title;
            for (var i = 0; i < rarities.Count; i++)
            {
                // Fills slot i with the value and a percent sign; for example, 45 becomes "45%".
                // RarityText needs at least as many slots as the list has entries.
                RarityText[i].text = rarities[i] + "%";
            }
        }
    }
}
