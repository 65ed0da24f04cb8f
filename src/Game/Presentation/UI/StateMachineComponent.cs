using System;
using UnityEngine;

namespace Game.Presentation.UI
{
    /// <summary>
    /// Named states, each a set of objects: setting a state hides the objects of the other states
    /// and shows its own, so an object listed in both ends up shown.
    /// </summary>
    public class StateMachineComponent : MonoBehaviour
    {
        [Serializable]
        public class State
        {
            public string Name;
            public GameObject[] Objects;
        }

        public State[] States;

        public string CurrentState { get; private set; }

        public void SetState(string stateName)
        {
            CurrentState = stateName;

            foreach (var state in States)
            {
                if (state.Name != stateName)
                {
                    SetObjectsActive(state, false);
                }
            }

            foreach (var state in States)
            {
                if (state.Name == stateName)
                {
                    SetObjectsActive(state, true);
                }
            }
        }

        private static void SetObjectsActive(State state, bool active)
        {
            foreach (var stateObject in state.Objects)
            {
                // An empty slot in the list is left out.
                if (stateObject)
                {
                    stateObject.SetActive(active);
                }
            }
        }
    }
}
