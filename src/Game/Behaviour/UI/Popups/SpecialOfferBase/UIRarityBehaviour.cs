/*
 * Shows one rarity badge by activating the object that matches the rarity and hiding all the
 * others.
 */
namespace Game.Behaviour.UI.Popups.SpecialOfferBase
{
    using Game.Model;
    using Game.Presentation;
    using DalleMex.Common;
    using UnityEngine;

    public class UIRarityBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public GameObject[] Rarity;
        
        public void Init(RarityType rarityType)
        {
            foreach (var rarity in Rarity)
            {
                rarity.SetActive(false);
            }
            
            // Uses the enum's integer value as the index, so the array order must match the enum
            // values and cover the largest one.
            Rarity[(int)rarityType].SetActive(true);
        }
    }
}
