using TMPro;
using UnityEngine;

namespace Game.Behaviour.UI
{
    /// <summary>
    /// One short notice at a time, on its own root object that goes away by itself; a new notice
    /// replaces the one still showing.
    /// </summary>
    public static class FloatingNotificationTextProvider
    {
        private const string NotificationName = "FloatingNotification";

        private static GameObject _current;

        public static void ShowText(string text, float duration = 2f)
        {
            if (_current)
            {
                _current.SetActive(false);
                Object.Destroy(_current);
            }

            _current = new GameObject(NotificationName);
            _current.AddComponent<Canvas>();
            _current.AddComponent<TextMeshProUGUI>().text = text;
            Object.Destroy(_current, duration);
        }
    }
}
