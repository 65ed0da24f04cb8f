/*
 * Bundles a UI Image and a TextMeshPro text so callers can set a sprite and a string together, or
 * show and hide both at once.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Utils
{
    [Serializable]
    public class ImageTextPair
    {
        public Image Image;
        public TMP_Text Text;

        public void Set(Sprite sprite, string text)
        {
            if (Image.sprite != sprite)
            {
                Image.sprite = sprite;
            }

            Text.SetText(text);
        }

        /// <summary>
        /// Unlike Set, this checks each field with Unity's null test first, so a pair with only an
        /// image or only a text still works.
        /// </summary>
        public void TrySet(Sprite sprite, string text)
        {
            if (Image && Image.sprite != sprite)
            {
                Image.sprite = sprite;
            }

            if (Text)
            {
                Text.SetText(text);
            }
        }

        /// <summary>
        /// Enables/disables gameobjects bound to the image and text
        /// </summary>
        public void SetActive(bool value)
        {
            Image.gameObject.SetActive(value);
            Text.gameObject.SetActive(value);
        }
    }
}
