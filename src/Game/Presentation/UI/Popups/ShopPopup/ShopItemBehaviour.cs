/*
 * Unity component that exposes a shop item's price entries, as material info list items, and its
 * info button for inspector wiring.
 */
using DalleMex.Common;
using UnityEngine;
using Utils;
using Game.Model;
using UnityEngine.UI;
using Game.Behaviour.UI.Popups.RewardReceivedPopup;
using System.Diagnostics.CodeAnalysis;
using Firebase.Analytics;

namespace Game.Presentation.UI.Popups.ShopPopup
{
    public class ShopItemBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public Presentation.UI.Elements.MaterialInfoListItemBehaviour[] Price;
        public Button InfoButton;
        public void Init()
        {           
        }
    }
}
