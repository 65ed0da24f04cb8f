/*
 * Shows a paged tutorial. Init starts at the first sprite, and the left and right buttons step the
 * index by one. Each arrow is hidden at its end of ScreenSprites, which keeps the index in range.
 */
using System;
using System.Collections.Generic;
using Game.Presentation;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Game.Behaviour.UI.Popups.TutorialPopup
{
    public class TutorialPopupBehaviour : GamePopupBehaviour<PresentationContext>
    {
        public Image Screen;
        public Button LeftButton;
        public Button RightButton;

        public List<Sprite> ScreenSprites;

        private int       _screenIndex;
        private Action _onClose;

        public void Init(Action onClose)
        {
            _onClose = onClose;
            _screenIndex = 0;
            SetScreen(_screenIndex);
            GameObjectUtils.SetOnClickListener(LeftButton, () => SetScreen(_screenIndex-1));
            GameObjectUtils.SetOnClickListener(RightButton, () => SetScreen(_screenIndex+1));
        }

        public override void OnClose()
        {
            _onClose?.Invoke();
        }

        /// <summary>
        /// With three sprites, index 0 hides Left and index 2 hides Right, so only indices 0
        /// through 2 can be reached. ScreenSprites needs at least one sprite for the first lookup.
        /// </summary>
        private void SetScreen(int index)
        {
            _screenIndex = index;
            LeftButton.gameObject.SetActive(index > 0);
            RightButton.gameObject.SetActive(index < ScreenSprites.Count - 1);

            Screen.sprite = ScreenSprites[_screenIndex];
        }
    }
}
