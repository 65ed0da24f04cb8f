using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Utils
{
    public static class GameObjectUtils
    {
        /// <summary>
        /// Replaces the button's listeners, so calling it again on a reused element does not stack
        /// handlers.
        /// </summary>
        public static void SetOnClickListener(this Button button, UnityAction onClick)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(onClick);
        }

        /// <summary>
        /// The children go at the end of the frame, as with every Destroy.
        /// </summary>
        public static void DestroyChildren(this Transform transform)
        {
            foreach (Transform child in transform)
            {
                Object.Destroy(child.gameObject);
            }
        }
    }
}
