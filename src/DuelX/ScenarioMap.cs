/*
 * Runs the mission-choice screen as a game state, registered with PopupManager so a generic close
 * goes through BackButton. Enter also creates the player plane if none exists and puts it in
 * NonControl.
 */
using UnityEngine;

using P2;

namespace DuelX
{
    public class ScenarioMap : StateBase, IPopup
    {
        public UILabel _title;
        public ScenarioStageGUI _chapter1;
        public EnemyInfoPopupGUI _enemyInfoPopupGUI;

        #region Popup
        public IPopup getInstance()
        {
            return this;
        }

        public void Close()
        {
            BackButton();
        }
        #endregion

        public override void Enter()
        {
            PopupManager.getInstance.Push(this);

            _chapter1.gameObject.SetActive(true);

            _title.text = TextLanguage.GetText("MissionChoice");

            BackgroundManager.instance.Reset(false, BackgroundKind.Map13, ObstacleKind.Null);

            CamControl _camControl = CamControl.camControl;
            
            _camControl.camMode = CamMode.Normal;

            SoundManager.instance.PlayBGMAndEffect(gameState);

            PlayFighterManager pfMgr = PlayFighterManager.instance;

            if(pfMgr.player == null)
            {
                // Creates the player's plane at the origin from the currently equipped PlaneInfo,
                // only when none exists yet.
                pfMgr.player = PlaneManager.instance.CreatePlayerPlane(PlaneInventory.instance.currentPlaneInfo, Vector3.zero, true); 
            }
            pfMgr.player.state = FighterState.NonControl;
            
            StateMainGUI.instance.ShowGUI(true);

            gameObject.SetActive(true);
        }

        public override void Exit()
        {
            _chapter1.gameObject.SetActive(false);
            
            gameObject.SetActive(false);
        }

        public override void Pause()
        {
            this.gameObject.SetActive(false);
        }

        public override void Resume()
        {
            this.gameObject.SetActive(true);
        }

        public void BackButton()
        {
            PopupManager.getInstance.Pop();

            SoundManager.instance.PlayOneShotGUI(SoundManager.instance._button);

            // Back works in two levels. From the stage list it fires map touch event 1 and returns
            // to the step view; from the step view it leaves for Main. With neither shown, it only
            // pops and plays the sound.
            if(_chapter1._scenarioStages.activeSelf)
            {
                _chapter1._mapTouchEvent.touchEvent(1);
                
                _chapter1._scenarioStages.SetActive(false);
                _chapter1._scenarioSteps.gameObject.SetActive(true);
            }
            else if(_chapter1._scenarioSteps.gameObject.activeSelf)
                StateBase.SwitchState(GameState.Main);
        }

        public void NextButton()
        {
            PopupManager.getInstance.Pop();
            // Pops two popup entries before switching to PlayReady.
            PopupManager.getInstance.Pop();
            StateBase.SwitchState(GameState.PlayReady);
        }
    }
}
