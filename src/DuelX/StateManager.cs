/*
 * Finds a state by exact GameObject name with a linear search, returning the first match or null.
 */
using UnityEngine;

namespace DuelX
{
    public class StateManager : MonoBehaviour
    {
        public StateBase[] _states;

        public StateBase FindState(string state)
        {
            for(int i = 0; i < _states.Length; i++)
            {
                if (_states[i].name == state)
                    return _states[i];
            }

            return null;
        }
    }
}
