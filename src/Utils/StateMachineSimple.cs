using System;
using System.Collections.Generic;

namespace Utils
{
    /// <summary>
    /// States are plain methods: a state must be mapped before it can be switched to, and switching
    /// runs it at once.
    /// </summary>
    public class StateMachineSimple
    {
        private readonly List<Action> _states = new List<Action>();

        public void MapState(Action state)
        {
            _states.Add(state);
        }

        public void SwitchToState(Action state)
        {
            if (!_states.Contains(state))
            {
                throw new InvalidOperationException($"State {state.Method.Name} is not mapped.");
            }

            state();
        }
    }
}
