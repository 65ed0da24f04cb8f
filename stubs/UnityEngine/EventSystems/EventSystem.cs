// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): always there; with nothing drawn its raycasts hit nothing.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem _current;

        /// <summary>An out-of-scene EventSystem, made on first use (and again after Engine.Reset).</summary>
        public static EventSystem current
        {
            get
            {
                if (!_current)
                {
                    Engine.AssetScope++;
                    try
                    {
                        _current = new GameObject("EventSystem").AddComponent<EventSystem>();
                    }
                    finally
                    {
                        Engine.AssetScope--;
                    }
                }
                return _current;
            }
        }

        /// <summary>Nothing is ever selected.</summary>
        public GameObject currentSelectedGameObject => null;

        public void RaycastAll(PointerEventData eventDataCurrentPosition, List<RaycastResult> raycastResults) => raycastResults.Clear();

        internal static void ResetCurrent() => _current = null;
    }
}
