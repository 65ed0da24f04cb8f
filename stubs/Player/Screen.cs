// Stand-in for the Unity player's renderer and touch screen: prints what would be drawn and presses buttons by path.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DalleMex.Common;
using Game.Behaviour.UI;
using Game.Presentation;
using Game.Presentation.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace StandInPlayer
{
    /// <summary>
    /// The screen, top first: open popups (top popup first), then the HUD, then the other objects.
    /// </summary>
    public static class Screen
    {
        public static IEnumerable<GameObject> Layers()
        {
            var popups = ApplicationContextComponent.Current?.GetContext<PresentationContext>()?.PopupManager
                .GetVisibleInstances().Select(x => x.gameObject).Reverse().ToList() ?? new List<GameObject>();
            var hud = Object.FindObjectOfType<UIGameCanvasBehaviour>();
            var layers = new List<GameObject>(popups);
            if (hud)
            {
                layers.Add(hud.gameObject);
            }

            return layers;
        }

        /// <summary>
        /// Presses the active, interactable button whose hierarchy path ends with the given path.
        /// </summary>
        public static bool Click(string path)
        {
            var button = Find(path);
            if (button == null)
            {
                return false;
            }

            // Only onClick runs here: a real tap sent through Unity's event system also gives the
            // button's pointer down, up and click handlers their events, and Button fires onClick
            // from its click handler.
            Send(button.onClick.Invoke);
            return true;
        }

        /// <summary>
        /// Holds the button that Click would press: pointer down to the handlers on its object, the
        /// held frames, pointer up, then the press that a release over the button makes.
        /// </summary>
        public static bool Hold(string path, Action held)
        {
            var button = Find(path);
            if (button == null)
            {
                return false;
            }

            // This pointer event keeps its constructor defaults, such as a zero position and no
            // pressed object, unlike the one Unity's input module fills in for a touch, so
            // handlers that read those fields see defaults.
            var pointer = new PointerEventData(EventSystem.current);
            // Only handlers on the button's own object get the event here; Unity's input module
            // sends pointer down to the nearest object up the hierarchy that handles it.
            foreach (var handler in button.GetComponents<IPointerDownHandler>())
            {
                Send(() => handler.OnPointerDown(pointer));
            }

            held();
            foreach (var handler in button.GetComponents<IPointerUpHandler>())
            {
                Send(() => handler.OnPointerUp(pointer));
            }

            if (button.gameObject.activeInHierarchy && button.interactable)
            {
                Send(button.onClick.Invoke);
            }

            return true;
        }

        private static Button Find(string path)
        {
            var wanted = path.Split('/');
            foreach (var root in Layers().Concat(Engine.RootObjects))
            {
                foreach (var button in root.GetComponentsInChildren<Button>())
                {
                    if (!button.gameObject.activeInHierarchy || !button.interactable)
                    {
                        continue;
                    }

                    var names = PathOf(button.transform);
                    if (names.Count >= wanted.Length && names.Skip(names.Count - wanted.Length).SequenceEqual(wanted))
                    {
                        return button;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// As Unity's event system does, an exception in a handler is logged and the game plays on.
        /// </summary>
        private static void Send(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        public static string Show()
        {
            var text = new StringBuilder();
            foreach (var layer in Layers())
            {
                text.AppendLine($"== {layer.name}");
                Print(layer.transform, "", text);
            }

            var notification = GameObject.Find("FloatingNotification");
            if (notification)
            {
                text.AppendLine($"== notification: {notification.GetComponent<TMP_Text>()?.text}");
            }

            return text.ToString();
        }

        private static void Print(Transform transform, string path, StringBuilder text)
        {
            if (!transform.gameObject.activeInHierarchy)
            {
                return;
            }

            foreach (var component in transform.GetComponents<Component>())
            {
                switch (component)
                {
                    case TMP_Text label when !string.IsNullOrEmpty(label.text):
                        text.AppendLine($"  {path}: \"{label.text}\"");
                        break;
                    case Button button:
                        text.AppendLine($"  {path}: [button{(button.interactable ? "" : ", disabled")}]");
                        break;
                    case Image image:
                        text.AppendLine($"  {path}: image fill {image.fillAmount:0.00}");
                        break;
                    case StateMachineComponent stateMachine:
                        text.AppendLine($"  {path}: state {stateMachine.CurrentState}");
                        break;
                }
            }

            foreach (Transform child in transform)
            {
                Print(child, path.Length == 0 ? child.name : path + "/" + child.name, text);
            }
        }

        private static List<string> PathOf(Transform transform)
        {
            var names = new List<string>();
            for (var current = transform; current != null; current = current.parent)
            {
                names.Insert(0, current.name);
            }

            return names;
        }
    }
}
