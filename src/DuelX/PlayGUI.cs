/*
 * Runs the in-game heads-up display for a fighter duel: HP, SP, level and name for the player and
 * the current enemy, plus kill count, elapsed time, score and floating number effects. Awake
 * stores the instance in a static field so other code can reach it through playGUI and push
 * fighter changes through its setters. OnEnable subscribes to score updates, localizes labels and
 * puts the auto button back in its "off" look, and OnDisable unsubscribes and destroys spawned
 * effects. Reset reads ScenarioManager data for the kill target and auto button, so the scenario
 * must already be chosen. Update maps Escape to pause, continue or dialogue closing.
 */
using UnityEngine;
using System;
using System.Timers;
using System.Collections;
using System.Collections.Generic;

namespace DuelX
{
    public class PlayGUI : MonoBehaviour
    {
        public UILabel _playerHp;
        public UILabel _playerMaxHp;
        public UILabel _enemyHp;
        public UILabel _playerMaxSp;
        public UILabel _playerSp;
        public UILabel _enemyMaxHp;
        public UILabel _playerLevel;
        public UILabel _enemyLevel;
        public UILabel _killCount;
        public UILabel _playerID;
        public UILabel _enemyID;
        public UILabel _playingScore;
        public GameObject _timeUI;
        /// <summary>
        /// Written only by SetTimeLabel and cleared by Reset.
        /// </summary>
        [SerializeField] private UILabel _time;
        [Header("HeightGUI")]
        public HeightGUI _heightGUI;
        [Header("Mission Success")]
        public UILabel _missionText;
        public UILabel _missionDescText;
        public UILabel _continue;
        public UILabel _exit;
        public GameObject _stopButton;
        public StateEventDialogue _stateDialogue;
        public GameObject _scoreUI;
        public GameObject _stopOptionView;

        /// <summary>
        /// Set in Awake, so the most recently awakened instance is the one returned by playGUI.
        /// </summary>
        private static PlayGUI _playGUI;

        private List<IEnumerator> effectRoutineList = new List<IEnumerator>();
        /// <summary>
        /// Receives every HP effect object created by StartEnemyHpEffect so OnDisable can destroy
        /// any still on screen; entries are not removed when an effect finishes normally.
        /// </summary>
        private List<GameObject> hpEffectPool = new List<GameObject>();
        private List<GameObject> killEffectPool = new List<GameObject>();

        /// <summary>
        /// Local mirror of the auto toggle; AutoButton flips it, and OnEnable sets it back to
        /// false.
        /// </summary>
        private bool _isAuto = false;

        private void Awake()
        {
            _playGUI = this;
        }

        public void OnEnable()
        {
            // Matched by the removal in OnDisable, so a disabled HUD gets no score updates and
            // re-enabling does not add the handler twice.
            EventFunction.playScoreUpdate += SetPlayScore;

            var scenarioMgr = ScenarioManager.instance;
            // Only Mission scenarios show a title and success text; the text key is built from the
            // mission ID, e.g. ID 3 gives "snro3_Success". Other kinds blank both labels.
            if(scenarioMgr.currentMission.scenarioKind == ScenarioKind.Mission){
                _missionText.text = TextLanguage.GetText("MissionTitle");
                _missionDescText.text = TextLanguage.GetText(string.Format("snro{0}_Success", scenarioMgr.currentMissionID));                
            }
            else{
                _missionText.text = string.Empty;
                _missionDescText.text = string.Empty;
            }

            // Expects the height GUI to have a child named "Subject" carrying a UILabel.
            _heightGUI.transform.FindChild("Subject").GetComponent<UILabel>().text = TextLanguage.GetText("Altitude");
            _continue.text = TextLanguage.GetText("Continue");
            _exit.text = TextLanguage.GetText("Exit");

            //====// 오토 상태 원상복귀 //=================================================================================================//
            var buttonSprite = Joystick.joystick._autobuttonsprite;
            // Grey 120/120/120 is the "auto off" look, the same values AutoButton uses when
            // switching off; the child's rotation is also zeroed and its tween disabled so the
            // icon stops spinning. Only the visuals and _isAuto are reset here, not the fighter's
            // own flag.
            buttonSprite.GetComponent<UITexture>().color = new Color32(120, 120, 120, 255);
            var autoPart = buttonSprite.transform.GetChild(0);
            autoPart.GetComponent<UITexture>().color = new Color32(120, 120, 120, 255);
            autoPart.localRotation = Quaternion.identity;
            autoPart.GetComponent<TweenRotation>().enabled = false;
            _isAuto = false;
            //=========================================================================================================================//
        }
    
        public void OnDisable()
        {
            EventFunction.playScoreUpdate -= SetPlayScore;

            // Coroutines stop when this GameObject is deactivated, so an effect caught
            // mid-animation would never reach its own Destroy; removing it here keeps it from
            // reappearing when the HUD is shown again.
            foreach (var hpEffectObj in hpEffectPool) {Destroy(hpEffectObj);}
            foreach(var killEffectObj in killEffectPool){ Destroy(killEffectObj); }
        }

        /// <summary>
        /// Spawns a floating label with the enemy's new HP in two timed phases: first TweenScale
        /// grows it in, then TweenPosition moves it while the second TweenScale continues from the
        /// current scale, then the enemy HP label pulses and the effect is destroyed. The prefab
        /// must carry a TweenPosition, at least two TweenScale components and a child named
        /// "Label".
        /// </summary>
        IEnumerator StartEnemyHpEffect(int _nEnemyHp)
        {
            GameObject hpEffectObj = null;
            hpEffectObj = Instantiate(Resources.Load("Prefab/EnemyHpLabelEffect", typeof(GameObject))) as GameObject;
            hpEffectPool.Add(hpEffectObj);

            TweenPosition tp = hpEffectObj.GetComponent<TweenPosition>();
            // The tween's start position, with z dropped, is reused both as the spawn point and
            // the reset point.
            Vector2 initPos = (Vector2)tp.from;
            
            TweenScale[] tsArr = hpEffectObj.GetComponents<TweenScale>();
            TweenScale ts = _enemyHp.GetComponent<TweenScale>();
          

            Transform effectTrans = hpEffectObj.transform;
            // Parenting to the HUD makes the tween's local coordinates relative to this panel.
            effectTrans.parent = transform;
            effectTrans.localPosition = initPos;
            effectTrans.localScale = tsArr[0].from;
            effectTrans.FindChild("Label").GetComponent<UILabel>().text = _nEnemyHp.ToString();

            tsArr[0].enabled = true;
            tsArr[0].ResetToBeginning();

            yield return new WaitForSeconds(tsArr[0].duration);
            // A destroyed Unity object compares equal to null, so this stops the routine if
            // OnDisable removed the effect during the wait.
            if (hpEffectObj == null) yield break;

            tp.enabled = true;
            tp.ResetToBeginning();
            // Starting the second scale tween from the current scale avoids a visible jump between
            // phases.
            tsArr[1].from = effectTrans.localScale;
            tsArr[1].enabled = true;
            tsArr[1].ResetToBeginning();

            yield return new WaitForSeconds(tp.duration);
            if (hpEffectObj == null) yield break;
            ts.enabled = true;
            ts.ResetToBeginning();
            effectTrans.localPosition = initPos;

            Destroy(hpEffectObj);
        }

        /// <summary>
        /// Only the player and the player's current target update labels; any other fighter is
        /// ignored.
        /// </summary>
        public void SetPlayHpGUI(Fighter fighter)
        {
            var player = PlayFighterManager.instance.player;

            if (fighter == player)
            {
                _playerHp.text = fighter.hp.ToString();
            }
            else if (fighter == player.target)
            {
                // At 0 HP or below the enemy's name is cleared and no floating number is shown;
                // otherwise the effect starts with the new HP. The HP label is updated in both
                // cases.
                if (fighter.hp <= 0)
                    _enemyID.text = string.Empty;
                else
                    StartCoroutine("StartEnemyHpEffect", fighter.hp);
                _enemyHp.text = fighter.hp.ToString();
            }
        }

        /// <summary>
        /// Same two-phase animation as StartEnemyHpEffect, using the kill effect prefab and pulsing
        /// the kill count label.
        /// </summary>
        IEnumerator StartKillEffect(int _nKillCount)
        {
            GameObject killEffectObj = Instantiate(Resources.Load("Prefab/KillLabelEffect", typeof(GameObject))) as GameObject;
            killEffectPool.Add(killEffectObj);

            TweenPosition tp = killEffectObj.GetComponent<TweenPosition>();
            Vector2 initPos = (Vector2)tp.from;
            TweenScale[] tsArr = killEffectObj.GetComponents<TweenScale>();
            TweenScale ts = _killCount.GetComponent<TweenScale>();

            Transform effectTrans = killEffectObj.transform;
            effectTrans.parent = transform;
            effectTrans.localPosition = initPos;
            effectTrans.localScale = tsArr[0].from;
            effectTrans.FindChild("Label").GetComponent<UILabel>().text = _nKillCount.ToString();

            tsArr[0].enabled = true;
            tsArr[0].ResetToBeginning();

            yield return new WaitForSeconds(tsArr[0].duration);
            if (killEffectObj == null) yield break;

            tp.enabled = true;
            tp.ResetToBeginning();
            tsArr[1].from = effectTrans.localScale;
            tsArr[1].enabled = true;
            tsArr[1].ResetToBeginning();

            yield return new WaitForSeconds(tp.duration);
            if (killEffectObj == null) yield break;
            ts.enabled = true;
            ts.ResetToBeginning();
            effectTrans.localPosition = initPos;

            Destroy(killEffectObj);
        }

        /// <summary>
        /// Only kills by the player are counted.
        /// </summary>
        public void SetFighterKillCountGUI(Fighter attackFighter)
        {
            var player = PlayFighterManager.instance.player;
            if (player == attackFighter)
            {
                // With a base enemy count above zero the label shows kills against a target, e.g.
                // enemyCount 10, level add 2 and 5 kills gives "5/12", and the effect plays;
                // otherwise only the plain count is shown, without the effect.
                if (ScenarioManager.instance.currentScenarioInfo.enemyCount > 0)
                {
                    StartCoroutine("StartKillEffect", player._fighterPlayInfo.killCount);
                    int maxCount = ScenarioManager.instance.currentScenarioInfo.enemyCount + MissionLevelSystem.instance.GetCurrentLevelEnemyAddCount();
                    _killCount.text = string.Format("{0}/{1}", player._fighterPlayInfo.killCount, maxCount);
                }
                else
                    _killCount.text = player._fighterPlayInfo.killCount.ToString();
            }
        }

        /// <summary>
        /// Clears per-round labels and rebuilds the kill counter and auto button visibility from
        /// the current scenario.
        /// </summary>
        public void Reset()
        {
            _playerID.text = Brasavel.Profile.instance.currentNickname;
            _playerMaxSp.text = string.Empty;
            _playerSp.text = string.Empty;
            _playingScore.text = string.Empty;

            // 미션의 killCount표시 //
            int limitCount = ScenarioManager.instance.currentScenarioInfo.enemyCount + MissionLevelSystem.instance.GetCurrentLevelEnemyAddCount();
            // Here the target includes the level add count, e.g. 8 + 0 gives "0/8", and a total of
            // 0 gives "0".
            if(limitCount > 0)
                _killCount.text = string.Format("0/{0}", limitCount);
            else
                _killCount.text = "0";
            //==================//

            _enemyID.text = string.Empty;
            _enemyLevel.text = string.Empty;
            _enemyHp.text = string.Empty;
            _enemyMaxHp.text = string.Empty;
            _time.text = string.Empty;
            _playingScore.text = string.Empty;

            _stateDialogue.Init();

            // 3 스타 클리어를 했다면 Auto버튼 활성화 //
            if(ScenarioManager.instance.currentMission.scenarioKind == ScenarioKind.Mission){
                var data = ScenarioManager.instance.currentScenarioData;
                var value = MissionLevelSystem.instance.currentMissionLevel;
        
                // Star scores are keyed by the mission level as a string and unboxed as long, so
                // entries must be stored as long. The auto button's parent is shown only for a
                // 3-star level; non-mission scenarios hide it.
                if((long)data._starScores[value.ToString()] == 3){
                    Joystick.joystick._autobuttonsprite.transform.parent.gameObject.SetActive(true);
                }
                else{
                    Joystick.joystick._autobuttonsprite.transform.parent.gameObject.SetActive(false);
                }
            }
            else{
                Joystick.joystick._autobuttonsprite.transform.parent.gameObject.SetActive(false);    
            }
            //========================//
        }

        public void InitPlayerInfoGUI(FighterPlayInfo fighterPlayInfo)
        {
            // Restores the SP label's resting style, the same values UpdateSpAnimation ends with.
            _playerSp.fontSize = 23;
            _playerSp.color = _playerHp.color;
            var planeInfo = fighterPlayInfo.fighter.planeInfo;

            // The player starts at full HP, so both labels use totalHp.
            _playerHp.text = planeInfo.totalHp.ToString();
            _playerMaxHp.text = planeInfo.totalHp.ToString();
            _playerLevel.text = fighterPlayInfo._playerLevel.ToString();
            _playerSp.text = planeInfo.totalSp.ToString();
            _playerMaxSp.text = planeInfo.totalSp.ToString();
            _playerID.text = fighterPlayInfo._playerName;
        }

        public void InitEnemyInfoGUI(FighterPlayInfo fighterPlayInfo)
        {
            var planeInfo = fighterPlayInfo.fighter.planeInfo;

            // Unlike the player, the enemy shows its live HP, which may already be below its
            // maximum.
            _enemyHp.text = fighterPlayInfo.fighter.hp.ToString();
            _enemyMaxHp.text = planeInfo.totalHp.ToString();
            _enemyLevel.text = fighterPlayInfo._playerLevel.ToString();
            _enemyID.text = fighterPlayInfo._playerName;
        }

        public void SetTimeLabel(float second)
        {
            int intSec = (int)second;
            // Fractions of a second are dropped; e.g. 3725 s gives 1 h, 2 min, 5 s, shown as
            // "01:02:05".
            _time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", intSec / 3600, (intSec / 60) % 60, (intSec % 60));
        }

        public void SetSP(Fighter fighter)
        {
            if (fighter == PlayFighterManager.instance.player)
            {
                _playerSp.text = fighter.sp.ToString();
                // StartCoroutine cannot run on an inactive GameObject, so the pulse is skipped
                // while the HUD is hidden.
                if(this.gameObject.activeSelf)
                    StartCoroutine(UpdateSpAnimation());
            }
        }

        IEnumerator UpdateSpAnimation()
        {
            // Enlarges and whitens the SP label for one second, then returns to the 23-point size
            // and HP label color used as the resting style.
            _playerSp.fontSize = 32;
            _playerSp.color = Color.white;
            yield return new WaitForSeconds(1f);
            _playerSp.fontSize = 23;
            _playerSp.color = _playerHp.color;
        }

        private void SetPlayScore(int score)
        { 
            // While the score UI is hidden the update is ignored and the label keeps its last
            // value.
            if(_scoreUI.activeSelf)
                _playingScore.text = score.ToString();
        }

        public static PlayGUI playGUI
        {
            get { return _playGUI; }
        }

        public void SetPlayerLevel(int level)
        {
            _playerLevel.text = level.ToString();
        }

        public void SetEnemyLevel(int level)
        {
            _enemyLevel.text = level.ToString();
        }

        /// <summary>
        /// Toggles auto play on the player, cast to PlayerFighter: on turns the icon white and
        /// spins its child, off turns both grey and stops the spin. Nothing happens when there is
        /// no player.
        /// </summary>
        public void AutoButton(GameObject autoStateSprite)
        {
            if (PlayFighterManager.instance.player != null)
            {
                if(!_isAuto)
                {
                    ((PlayerFighter)PlayFighterManager.instance.player).isAuto = true;
                    Joystick.joystick._autobuttonsprite.GetComponent<UITexture>().color = Color.white;
                    Joystick.joystick._autobuttonsprite.transform.GetChild(0).GetComponent<UITexture>().color = Color.white;
                    // Resetting before PlayForward restarts the rotation from its start angle.
                    Joystick.joystick._autobuttonsprite.transform.GetChild(0).GetComponent<TweenRotation>().ResetToBeginning();
                    Joystick.joystick._autobuttonsprite.transform.GetChild(0).GetComponent<TweenRotation>().PlayForward();
                    _isAuto = true;
                }

                else
                {
                    ((PlayerFighter)PlayFighterManager.instance.player).isAuto = false;
                    Joystick.joystick._autobuttonsprite.GetComponent<UITexture>().color = new Color32(120, 120, 120, 255);


                    Joystick.joystick._autobuttonsprite.transform.GetChild(0).GetComponent<UITexture>().color = new Color32(120, 120, 120, 255);

                    Joystick.joystick._autobuttonsprite.transform.GetChild(0).transform.localRotation = Quaternion.identity;
                    Joystick.joystick._autobuttonsprite.transform.GetChild(0).GetComponent<TweenRotation>().enabled = false;

                    _isAuto = false;
                }
            }
        }

        public void ShowTimeUI(bool isShow)
        {
            _timeUI.SetActive(isShow);
        }

        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // Escape does nothing while a Story scenario is playing.
                if(ScenarioManager.instance.isPlay && ScenarioManager.instance.currentMission.scenarioKind == ScenarioKind.Story)
                    return;

                // With the pause panel open, Escape acts as Continue; otherwise it closes a
                // dialogue on top or pauses. Play.currentState must be a Play state for the casts.
                if (_stopOptionView.activeSelf)
                {
                    ((Play)Play.currentState).ContinueButton(_stopOptionView);
                }
                else
                { 
                    var showedPnl = PopupManager.getInstance.GetTop();
                    if(showedPnl is DialogueGUI)
                         showedPnl.Close();
                    else
                        ((Play)Play.currentState).StopButton(_stopOptionView); 
                }
            }
        }

        /// <summary>
        /// Chance of a kill line drops by 10 points per scenario step, from 100 at step 1 to 30 at
        /// step 8; any other step leaves it at 0.
        /// </summary>
        public void KillEventDialogue(string playerName , bool isPlayer)
        {
            int value = 0;
            switch (ScenarioManager.instance.currentScenarioStep)
            {
                case ScenarioStep.ScenarioStep1:
                    value = 100;
                    break;
                case ScenarioStep.ScenarioStep2:
                    value = 90;
                    break;
                case ScenarioStep.ScenarioStep3:
                    value = 80;
                    break;
                case ScenarioStep.ScenarioStep4:
                    value = 70;
                    break;
                case ScenarioStep.ScenarioStep5:
                    value = 60;
                    break;
                case ScenarioStep.ScenarioStep6:
                    value = 50;
                    break;
                case ScenarioStep.ScenarioStep7:
                    value = 40;
                    break;
                case ScenarioStep.ScenarioStep8:
                    value = 30;
                    break;
            }

            // Range(0, 100) returns 0 to 99, so a value of 100 always passes and 30 passes 30% of
            // the time; the integer key index is 1 to 4.
            if (UnityEngine.Random.Range(0, 100) < value)
                _stateDialogue.PlayEventDialogue(playerName, isPlayer, TextLanguage.GetText(string.Format("KillDialogue{0}", UnityEngine.Random.Range(1, 5))), 3f);
        }

        public void SkillEventDialogue(string playerName, bool isPlayer = true)
        {
            // 20% chance of a line from SkillDialogue1 or SkillDialogue2, shown for 3 seconds.
            if (UnityEngine.Random.Range(0, 100) < 20)
                _stateDialogue.PlayEventDialogue(playerName, isPlayer, TextLanguage.GetText(string.Format("SkillDialogue{0}", UnityEngine.Random.Range(1, 3))), 3f);
        }

        public void DamageEventDialogue(string playerName, bool isPlayer)
        {
            // 20% chance of a line from DamageDialogue1 to DamageDialogue3, shown for 3 seconds.
            if (UnityEngine.Random.Range(0, 100) < 20)
                _stateDialogue.PlayEventDialogue(playerName, isPlayer, TextLanguage.GetText(string.Format("DamageDialogue{0}", UnityEngine.Random.Range(1, 4))), 3f);
        }
    }
}
