/*
 * One tab in the warehouse tab row. Init sets its locomotive or wagon state, label and click
 * handler, draws an empty wagon slot at half alpha, and starts it inactive. Init returns the tab
 * so it can be chained after Instantiate. SetTabActivity only swaps the sprite.
 */
using System;
using TMPro;
using Utils;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.Presentation.UI.Popups.WarehousePopup
{
    public class WarehouseTabBehaviour : MonoBehaviour
    {
        public Image TabImage;
        public Sprite ActiveTabSprite;
        public Sprite InactiveTabSprite;
        public TMP_Text TabText;
        public Button TabButton;
        public Image WagonImage;
        public StateMachineComponent TypeStateMachine;

        public String StateLocomotive = "Locomotive";
        public String StateWagon = "Wagon";
        
        
        public WarehouseTabBehaviour Init(bool isLocomotive, string text, UnityAction onClick, bool isEmptyWagonSlot)
        {
            TypeStateMachine.SetState(isLocomotive ? StateLocomotive : StateWagon);
            TabText.text = text;
            TabButton.SetOnClickListener(onClick);

            var color = WagonImage.color;
            color.a = isEmptyWagonSlot ? 0.5f : 1f;
            WagonImage.color = color;
            
            SetTabActivity(false);
            return this;
        }

        public void SetTabActivity(bool active)
        {
            TabImage.sprite = active ? ActiveTabSprite : InactiveTabSprite;
        }
    }
}
