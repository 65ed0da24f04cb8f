using System;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Game.Presentation.UI.Elements
{
    /// <summary>
    /// A popup tab: the selected one shows the active sprite and can't be pressed again.
    /// </summary>
    public class WindowTabBehaviour : MonoBehaviour
    {
        public Button TabButton;
        public Image TabImage;
        public Sprite ActiveTabSprite;
        public Sprite InactiveTabSprite;

        public void Init(Action onClick)
        {
            TabButton.SetOnClickListener(() => onClick?.Invoke());
        }

        public void SetTabActivity(bool active)
        {
            TabImage.sprite = active ? ActiveTabSprite : InactiveTabSprite;
            TabButton.interactable = !active;
        }
    }
}
