/*
 * Hangar screen state: it shows its object while active and puts the camera into touch control;
 * MainButton returns to the Main state.
 */
using UnityEngine;
using Brasavel;

namespace DuelX
{
    public class Hangar : StateBase
    {
        public override void Enter()
        {
            gameObject.SetActive(true);
            CamControl.camControl.camMode = CamMode.TouchControl;
        }
        public override void Exit()
        {
            gameObject.SetActive(false);
        }
        public override void Pause()
        {
            gameObject.SetActive(false);
        }
        public override void Resume()
        {
            gameObject.SetActive(true);
        }

        public void MainButton()
        {
            SwitchState(GameState.Main);
        }
    }
}
