/*
 * Base for screen states, with one static state machine shared by every subclass. SwitchState
 * exits the current state, records its GameState as the previous one, looks up the new state in
 * StateManager by the enum's name and enters it. If the lookup fails, gameState still changes but
 * no state is entered.
 */
using UnityEngine;

namespace DuelX
{
    public abstract class StateBase : MonoBehaviour
    {
        public static StateManager _manager;

        protected static StateBase _currentState;
        protected static GameState _gameState;
        static GameState _beforeGameState;

        public static StateBase currentState
        {
            get { return _currentState;  }
        }
        public static GameState gameState
        {
            get { return _gameState; }
        }
        public GameState beforeGameState
        {
            get { return _beforeGameState; }
        }

        public abstract void Enter();
        public abstract void Exit();
        public abstract void Pause();
        public abstract void Resume();

        void Awake()
        {
            if (_manager == null)
            {
                _manager = FindObjectOfType<StateManager>();
            }
        }

        public static void SwitchState(GameState gameState)
        {
            if (_manager == null)
            {
                _manager = FindObjectOfType<StateManager>();
            }

            // Unity's object-to-bool test treats a missing or destroyed state as none, so nothing
            // is exited.
            if(_currentState)
            {
                _beforeGameState = _gameState;
                _currentState.Exit();
            }

            _currentState = _manager.FindState(gameState.ToString());

            _gameState = gameState;

            if(_currentState)
                _currentState.Enter();
        }
    }
}
