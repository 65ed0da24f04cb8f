/*
 * Tracks whether a pointer is currently held on this UI element: IsDown is set on pointer down and
 * cleared on pointer up, so other code can poll it every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Behaviour.UI.Popups.TrainPopup
{
    public class LongPressButtonBehaviour : MonoBehaviour,
        IPointerDownHandler,
        IPointerUpHandler
    {
        public bool IsDown;

        public void Start()
        {
            IsDown = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            IsDown = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            IsDown = false;
        }
    }
}
