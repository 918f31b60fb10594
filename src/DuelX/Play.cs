/*
 * Runs the in-flight phase of a mission as a state. Enter spawns or resets the persistent player
 * fighter and wires up camera, joystick, sound and play GUI. Exit tears these down and copies the
 * inventory's plane and the profile nickname back onto the player. Result freezes the fight, then
 * the result buttons choose where play goes: PVP missions return to their own states, event
 * scenarios play their event, chained missions start their follow-up, and the rest go to the
 * scenario map. Leaving for the map runs ScenarioFinishEvent, which may grant a reward plane and
 * may then open a random shop offer.
 */
using UnityEngine;
using System;
using Exploder;
using System.Collections.Generic;
namespace DuelX
{
    ///<summary>
    ///플레이를 진행하고, 기체 정보를 보여주는 GUI를 관리하는 State.
    ///</summary>
    public class Play : StateBase
    {
        ///<summary>
        ///시뮬레이션을 시작시 자주 해야하는 동작을 하는 함수
        ///</summary>
        public override void Enter()
        {
            // Pause and Resume toggle the same active flag, so this object is active only while
            // play is the running state.
            this.gameObject.SetActive(true);
            // Exit sets these two exposed mixer parameters to -80, so every play session is
            // bracketed by this pair of calls.
            SoundManager.instance._audioMixer.SetFloat("missileBullet", 0);
            SoundManager.instance._audioMixer.SetFloat("explosion", 0);
            ScenarioManager scenarioMgr = ScenarioManager.instance;
            PlayFighterManager playFighterMgr = PlayFighterManager.instance;
            // The player fighter persists in PlayFighterManager across sessions. It is created
            // only on the first entry, at a random point within radius 10 of the origin; later
            // entries only reset its play data.
            if (playFighterMgr.player == null)
            {
                playFighterMgr.player = PlaneManager.instance.CreatePlayerPlane(PlaneInventory.instance.currentPlaneInfo, UnityEngine.Random.insideUnitSphere * 10f, true);
            }
            else
            {
                playFighterMgr.playerPlayInfo.InitPlayData();
            }
            Fighter player = playFighterMgr.player;
            const PlaneInfo PLANE_INFO = null;
            if (PLANE_INFO != null)
            {
                player.planeInfo = PLANE_INFO;
            }
            // The camera is pointed at the player only when it has no target yet, so a target set
            // beforehand is kept.
            if (CamControl.camControl.targetTrans == null)
            {
                CamControl.camControl.SetTarget(playFighterMgr.player);
            }
            // The cast requires the player to be a PlayerFighter, or it throws
            // InvalidCastException; manual control is forced at the start of every session.
            player.Init(true);
            ((PlayerFighter)player).isAuto = false;

            SoundManager.instance.PlayBGMAndEffect(gameState);
            Joystick.joystick.EnableJoystick(true);
            PlayGUI.playGUI.Reset();
            StateMainGUI.instance.ShowGUI(false);
            // PVP missions hide the score panel and every other kind shows it, so the panel's
            // state never carries over from the previous session.
            if (ScenarioManager.instance.currentMission.scenarioKind == ScenarioKind.PVP)
            {
                PlayGUI.playGUI._scoreUI.SetActive(false);
            }
            else
            {
                PlayGUI.playGUI._scoreUI.SetActive(true);
            }
            PlayGUI.playGUI.InitPlayerInfoGUI(playFighterMgr.player._fighterPlayInfo);
            CamControl.camControl.Init();
            // The background is rebuilt from the scenario's background kind with no obstacles.
            BackgroundManager.instance.Reset(true, ScenarioManager.instance.backgroundKind, ObstacleKind.Null);
        }

        ///<summary>
        ///시뮬레이션이 종료되는 시점에서 자주해야하는 동작을 하는 함수
        ///</summary>
        public override void Exit()
        {
            // Exit undoes Enter: GUI sound and music stop, enemies are cleared and the two mixer
            // parameters drop to -80 before the object is deactivated.
            SoundManager.instance._guiAudioSource.Stop();
            PlayFighterManager.instance.InitEnemyList();
            SoundManager.instance.StopBackgroundMusic();
            SoundManager.instance._audioMixer.SetFloat("missileBullet", -80);
            SoundManager.instance._audioMixer.SetFloat("explosion", -80);
            this.gameObject.SetActive(false);
            PlayFighterManager playFighterMgr = PlayFighterManager.instance;
            // If the inventory's current plane differs from the fighter's, the persistent fighter
            // adopts it and refreshes its camera target, so the next Enter flies the selected
            // plane.
            if (playFighterMgr.player != null && (PlaneInventory.instance.currentPlaneInfo != playFighterMgr.player.planeInfo))
            {
                playFighterMgr.player.planeInfo = PlaneInventory.instance.currentPlaneInfo;
                playFighterMgr.player.SetCameraTarget();
            }

            // The stored player name is refreshed from the profile nickname whenever the two
            // differ.
            if (playFighterMgr.playerPlayInfo._playerName != Brasavel.Profile.instance.currentNickname)
            {
                playFighterMgr.playerPlayInfo._playerName = Brasavel.Profile.instance.currentNickname;
            }
			// A destroyed or absent Unity object tests false here, so the pool's GameObject is
			// destroyed only when one exists.
			if(FragmentPool.Instance){
				GameObject.Destroy(FragmentPool.Instance.gameObject);
			}
        }

        ///<summary>
        ///시뮬레이션이 Pause되는 시점에서 자주해야하는 동작을 하는 함수
        ///</summary>
        public override void Pause()
        {
            this.gameObject.SetActive(false);
        }
        ///<summary>
        ///시뮬레이션이 Resume되는 시점에서 자주해야하는 동작을 하는 함수
        ///</summary>
        public override void Resume()
        {
            this.gameObject.SetActive(true);
        }
        public void Result()
        {
            // Freezes the fight without changing state. Input is disabled, enemies are set to
            // NonControl through SetAllEnemyCondition, the player loses its target and launcher,
            // and background scrolling stops, leaving the result buttons to pick the next state.
            PlayFighterManager playFighterMgr = PlayFighterManager.instance;
            Joystick.joystick.EnableJoystick(false);
            playFighterMgr.SetAllEnemyCondition(FighterState.NonControl,null,false);
            Fighter player = playFighterMgr.player;
            player.SetTarget(null);
            player.EnableLauncher(false);
            BackgroundManager.instance.StopBackgroundMove();
        }

        ///<summary>
        ///특정 미션이 끝나고 연속적으로 진행하는 시나리오가 있으면 진행하는 함수
        ///</summary>
        private bool ContinueNextMissionPlay()
        {
            // Each case maps a finished mission to the follow-up it starts; for example "20"
            // starts "21", and "115" starts "1". A chain fires only when the mission is recorded
            // complete and currentMission.successResult is true; true is then returned so the
            // caller skips the scenario map. Any other ID, or a failed mission, returns false.
            ScenarioManager scenarioMgr = ScenarioManager.instance;

            switch (scenarioMgr.currentMissionID)
            {
                case "20": // 이벤트 얻은 후 플레이
                    if (scenarioMgr.CheckMissionCompleteState("20"))
                    {
                        if (scenarioMgr.currentMission.successResult == true)
                        {
                            scenarioMgr.PlayMission("21");
                            return true;
                        }
                    }
                    break;
                case "34": // 구조요청(수속) 미션 패배시 고정
                    if (scenarioMgr.CheckMissionCompleteState("34"))
                    {
                        if (scenarioMgr.currentMission.successResult == true)
                        {
                            scenarioMgr.PlayMission("35");
                            return true;
                        }
                    }
                    break;
                case "53": // 적 연합과 조우(공격) 미션 패배시 고정
                    if (scenarioMgr.CheckMissionCompleteState("53"))
                    {
                        if (scenarioMgr.currentMission.successResult == true)
                        {
                            scenarioMgr.PlayMission("54");
                            return true;
                        }
                    }
                    break;
                case "110": // 3잔기 클리어 이벤트
                    // Mission "110" chains on success alone. The switch has already matched the
                    // ID, so this test always passes and no completion record is read.
                    if (scenarioMgr.currentMissionID == "110")
                    {
                        if (scenarioMgr.currentMission.successResult == true)
                        {
                            scenarioMgr.PlayMission("111");
                            return true;
                        }
                    }
                    break;
                case "115": // 게임플레이에서
                    if (scenarioMgr.CheckMissionCompleteState("115"))
                    {
                        if (scenarioMgr.currentMission.successResult == true)
                        {
                            scenarioMgr.PlayMission("1");
                            return true;
                        }
                    }
                    break;
                case "116":
                    if (scenarioMgr.CheckMissionCompleteState("116"))
                    {
                        if (scenarioMgr.currentMission.successResult == true)
                        {
                            scenarioMgr.PlayMission("3");
                            return true;
                        }
                    }
                    break;
                case "118":
                    if (scenarioMgr.CheckMissionCompleteState("118"))
                    {
                        if (scenarioMgr.currentMission.successResult == true)
                        {
                            scenarioMgr.PlayMission("14");
                            return true;
                        }
                    }
                    break;
                case "119":
                    if (scenarioMgr.CheckMissionCompleteState("119"))
                    {
                        if (scenarioMgr.currentMission.successResult == true)
                        {
                            scenarioMgr.PlayMission("22");
                            return true;
                        }
                    }
                    break;
                case "120":
                    if (scenarioMgr.CheckMissionCompleteState("120"))
                    {
                        if (scenarioMgr.currentMission.successResult == true)
                        {
                            scenarioMgr.PlayMission("34");
                            return true;
                        }
                    }
                    break;
                case "121":
                    if (scenarioMgr.CheckMissionCompleteState("121"))
                    {
                        if (scenarioMgr.currentMission.successResult == true)
                        {
                            scenarioMgr.PlayMission("83");
                            return true;
                        }
                    }
                    break;
                case "172":
                    if (scenarioMgr.CheckMissionCompleteState("172"))
                    {
                        if (scenarioMgr.currentMission.successResult == true)
                        {
                            scenarioMgr.PlayMission("173");
                            return true;
                        }
                    }
                    break;
                case "197":
                    if (scenarioMgr.CheckMissionCompleteState("197"))
                    {
                        if (scenarioMgr.currentMission.successResult == true)
                        {
                            scenarioMgr.PlayMission("198");
                            return true;
                        }
                    }
                    break;
                case "206":
                    if (scenarioMgr.CheckMissionCompleteState("206"))
                    {
                        if (scenarioMgr.currentMission.successResult == true)
                        {
                            // Mission "206" branches on its Scenario206 component: isResultAttack
                            // picks "207", otherwise "208". The mission object must carry that
                            // component, or GetComponent yields null and this line throws.
                            if (scenarioMgr.currentMission.GetComponent<Scenario206>().isResultAttack == true)
                            {
                                scenarioMgr.PlayMission("207");
                            }
                            else
                            {
                                scenarioMgr.PlayMission("208");
                            }
                            return true;
                        }
                    }
                    break;
            }
            return false;
        }

        ///<summary>
        ///계속하기 버튼을 누르면, 시나리오 맵으로 이동하거나 연속적인 시나리오를 진행.
        ///게임을 진행하면서 보스 기체 격추시 장비 보상과 마찬가지로 어떠한 기체 구매 택1 보상 출력.
        ///</summary>
        public void ScenarioMapButton()
        {
            // PVP results return straight to the PVP state, skipping events, chaining and finish
            // rewards.
            if (ScenarioManager.instance.currentMission.scenarioKind == ScenarioKind.PVP)
            {
                //PVP Logic
                StateBase.SwitchState(GameState.PVP);
                return;
            }
            ScenarioManager scenarioMgr = ScenarioManager.instance;

            // Missions flagged by CheckPlayEventScenario play their event instead of chaining. "3"
            // runs the gear version coroutine and only in its callback moves to the map and runs
            // the finish event. "67" waits for the Map7 asset bundle and plays the event only when
            // loading reports true.
            if (scenarioMgr.CheckPlayEventScenario(scenarioMgr.currentMissionID) == true)
            {
                switch (scenarioMgr.currentMissionID)
                {
                    case "3":
                        StartCoroutine(LoadBundle.Instance.GearVersionCheckInitUpdate(delegate()
                        {
                            StateBase.SwitchState(GameState.ScenarioMap);
                            ScenarioFinishEvent();
                        }));
                        break;
                    case "67":
                        StartCoroutine(LoadBundle.Instance.LoadAssetBundleMapInitCheck(delegate(bool result)
                        {

                            if (result == true)
                            {
                                scenarioMgr.PlayEvent(scenarioMgr.currentMissionID);
                            }
                        },BackgroundKind.Map7));
                        break;
                    default:
                        scenarioMgr.PlayEvent(scenarioMgr.currentMissionID);
                        break;

                }
            }
            else
            {
                // Without an event, a chained follow-up mission takes priority; only when none
                // starts does play return to the map and run ScenarioFinishEvent.
                if(ContinueNextMissionPlay() == false)
                {
                    StateBase.SwitchState(GameState.ScenarioMap);
                    ScenarioFinishEvent();
                }
            }
        }

        ///<summary>
        ///리플레이 버튼을 누르면, 게임을 다시 플레이.
        ///</summary>
        public void PlayButton()
        {
            // PVP goes back to the PVP state, and Normal missions act exactly like the continue
            // button, so only other scenario kinds actually replay here.
            if (ScenarioManager.instance.currentMission.scenarioKind == ScenarioKind.PVP)
            {
                StateBase.SwitchState(GameState.PVP);
                return;
            }
            if (ScenarioManager.instance.currentMission.scenarioKind == ScenarioKind.Normal)
            {
                ScenarioMapButton();
            }
            else
            {
                ScenarioManager scenarioMgr = ScenarioManager.instance;
                
                if (scenarioMgr.CheckPlayEventScenario(scenarioMgr.currentMissionID) == true)
                {
                    // For event scenarios, "3" does nothing and "67" plays the event after the
                    // Map7 bundle check whatever the result flag. Every other ID plays its event
                    // at once.
                    switch (scenarioMgr.currentMissionID)
                    {
                        case "3":
                            break;
                        case "67":
                            StartCoroutine(LoadBundle.Instance.LoadAssetBundleMapInitCheck(delegate(bool result)
                            {
                                scenarioMgr.PlayEvent(scenarioMgr.currentMissionID);
                            },BackgroundKind.Map7));
                            return;
                        default:
                            scenarioMgr.PlayEvent(scenarioMgr.currentMissionID);
                            break;
                    }
                }
                else
                {
                    PlayFighterManager playFighterMgr = PlayFighterManager.instance;
                    // Recreates the player the same way Enter does if it was never made, then
                    // restarts the current mission ID.
                    if (playFighterMgr.player == null)
                    {
                        playFighterMgr.player = PlaneManager.instance.CreatePlayerPlane
                         (PlaneInventory.instance.currentPlaneInfo, UnityEngine.Random.insideUnitSphere * 10f, true);
                    }
                    scenarioMgr.PlayMission(scenarioMgr.currentMissionID);
                }

            }
        }

        ///<summary>
        ///게임 정보 버튼을 누르면, 플레이어 및 상대의 게임 내용에 대한 정보를 출력.
        ///</summary>
        public void InfoButton()
        {
            // Mirrors ScenarioMapButton but targets the Info state: PVP switches directly, "3"
            // waits for the gear version check, and non-event missions run ScenarioFinishEvent
            // after switching. Mission chaining is never tried here.
            if (ScenarioManager.instance.currentMission.scenarioKind == ScenarioKind.PVP)
            {
                StateBase.SwitchState(GameState.Info);
                return;
            }
            ScenarioManager scenarioMgr = ScenarioManager.instance;
            if (scenarioMgr.CheckPlayEventScenario(scenarioMgr.currentMissionID) == true)
            {
                switch (scenarioMgr.currentMissionID)
                {
                    case "3":
                        StartCoroutine(LoadBundle.Instance.GearVersionCheckInitUpdate(delegate()
                        {
                            StateBase.SwitchState(GameState.Info);
                            ScenarioFinishEvent();
                        }));
                        break;
                    case "67":
                        StartCoroutine(LoadBundle.Instance.LoadAssetBundleMapInitCheck(delegate(bool result)
                        {
                            scenarioMgr.PlayEvent(scenarioMgr.currentMissionID);
                        },BackgroundKind.Map7));
                        break;
                    default:
                        scenarioMgr.PlayEvent(scenarioMgr.currentMissionID);
                        break;
                }
            }
            else
            {
                StateBase.SwitchState(GameState.Info);
                ScenarioFinishEvent();
            }
        }

        /// <summary>
        /// Unity calls this when the app goes to the background; opening the stop view leaves the
        /// game frozen behind that view on return.
        /// </summary>
        public void OnApplicationPause(bool pause)
        {
            if (pause == true)
            {
                StopButton(PlayGUI.playGUI._stopOptionView);
            }
        }

        ///<summary>
        ///게임을 중지하는 버튼.
        ///게임을 다시 실행하면, 원래 플레이하던 장면이 다시 재생됨.
        ///</summary>
        public void StopButton( GameObject guiObj)
        {
            // The popup sound always plays, but the view is shown and time frozen only if it was
            // hidden. A repeat call, such as a background pause over an open view, changes nothing
            // else.
            SoundManager.instance.PlayOneShotGUI(SoundManager.instance._popupView);
            if (guiObj.activeSelf == false)
            {
                guiObj.SetActive(true);
                // A timeScale of 0 halts scaled time. ContinueButton restores 1 only when it hides
                // an open view, so both calls must be given the same view object.
                Time.timeScale = 0f;
            }
        }
        public void ContinueButton( GameObject guiObj)
        {
            if (guiObj.activeSelf == true)
            {
                guiObj.SetActive(false);
                Time.timeScale = 1f;
            }
        }
        ///<summary>
        ///게임을 종료하는 버튼.
        ///시나리오 맵으로 이동함.
        ///</summary>
        public void ExitButton(GameObject guiObj)
        {
            ScenarioManager scenarioMgr = ScenarioManager.instance;
            // Unity defers Destroy to the end of the frame, so currentMission is still read below
            // for FinishArrange and scenarioKind.
            Destroy(scenarioMgr.currentMission.gameObject);
            scenarioMgr.isPlay = false;
            if (guiObj != null)
            {
                guiObj.SetActive(false);
            }
            // Time is restored here because this button is reachable from the stop view while
            // timeScale is 0.
            Time.timeScale = 1f;
            Joystick.joystick.EnableJoystick(false);
            PlayFighterManager playFighterMgr = PlayFighterManager.instance;
            Fighter player = playFighterMgr.player;
                player.EnableLauncher(false);
                player.state = FighterState.NonControl;
            scenarioMgr.currentMission.FinishArrange();
            // Non-PVP exits return to the scenario map without rewards. PVP exits first report a
            // ranking score built by Calculator.ScoreResult from the play info and the mission's
            // remaining time, then go to the main state.
            if (scenarioMgr.currentMission.scenarioKind != ScenarioKind.PVP)
            {
                StateBase.SwitchState(GameState.ScenarioMap);
            }
            else
            {
                PVPManager.instance.PVPRankingScoreUpdate
                    (Calculator.ScoreResult(PlayFighterManager.instance.playerPlayInfo,
                    scenarioMgr.currentScenarioInfo.scoreType, scenarioMgr.currentMission.remainTime, 0));

                StateBase.SwitchState(GameState.Main);
            }
        }

        private void MissionEndResult(Dictionary<string, object> json)
        {
            // Null means no reply and only shows the network error. A false RET shows the failure
            // code and finishes the mission once the box is dismissed; success finishes at once
            // and returns to the map. The casts need RET boxed as bool and RCODE as long, or they
            // throw InvalidCastException.
            if (json == null)
            {
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null);
                return;
            }
            if (((bool)json["RET"]) == false)
            {
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgServerGetDataFail") + "\nCode: " + ((long)json["RCODE"]), Color.white, delegate
                {
                    ScenarioManager.instance.currentMission.FinishArrange();
                    StateBase.SwitchState(GameState.ScenarioMap);
                });
                return;
            }

            ScenarioManager.instance.currentMission.FinishArrange();
            StateBase.SwitchState(GameState.ScenarioMap);
        }
        ///<summary>
        ///퀘스트가 끝나고, 보상을 확인하고 시나리오맵으로 이동.
        ///</summary>
        private void ScenarioFinishEvent()
        {
            // ScoreType.T scenarios skip both reward and shop, so HomeShoping's Resume call is not
            // made for them.
            if (ScenarioManager.instance.currentScenarioInfo.scoreType == ScoreType.T )
            {
                return;
            }
            int count = FuelSystem.instance.totalConsumeFuel;
            // A reward plane is granted when total consumed fuel is a positive multiple of 10,
            // missions "3" and "18" have their rewards completed, and the mission just played is
            // not "3". For example, a total of 30 grants the plane and resets the counter, while
            // 25 falls through to the shop roll.
            if (count > 0 && (count % 10) == 0 && ScenarioManager.instance.scenarioData["3"]._rewardCompletion &&
                ScenarioManager.instance.currentMissionID != "3"&&
                ScenarioManager.instance.scenarioData["18"]._rewardCompletion)
            {
                FuelSystem.instance.ResetTotalConsumeFuel();
                RewardGear();
            }
            else
            {
                HomeShoping();
            }
        }
        ///<summary>
        ///B, S 클래스 기체 중 하나를 무작위로 골라 보상으로 지급함.
        ///</summary>
        private void RewardGear()
        {
            // Scans plane template IDs 1 through 110 and keeps classes B and S. The list must not
            // be empty: Random.Range(0, 0) returns 0, and indexing an empty list throws.
            PlaneManager planeManager = PlaneManager.instance;
            var gearCheck = new List<PlaneInfo>();



            for (int i = 1; i < 111; i++)
            {
                if (PlaneManager.instance.GetPlaneInfo(i).gearClass == GearClass.B || PlaneManager.instance.GetPlaneInfo(i).gearClass == GearClass.S)
                {
                    gearCheck.Add(PlaneManager.instance.GetPlaneInfo(i));
                }
            }

            // The int overload of Random.Range excludes its upper bound, so every index from 0 to
            // Count-1 can be picked. A new PlaneInfo is built from the chosen template before it
            // is added to the inventory.
            PlaneInfo planeInfo = new PlaneInfo(gearCheck[UnityEngine.Random.Range(0, gearCheck.Count)]);

            PlaneInventory.instance.AddPlane(planeInfo);
            // HomeShoping is passed as the reward GUI's callback, so the shop roll follows the
            // reward instead of being skipped.
            RewardGearGUI.instance.SetGUI(planeInfo, HomeShoping);
        }
        private void HomeShoping()
        {
            ScenarioManager scenarioMgr = ScenarioManager.instance;
            // A shop offer needs fewer than 4 openings so far, mission "3" rewarded and not the
            // one just played, player level 20 or more, and a 25 percent roll (0 to 24 out of 0 to
            // 99).
            if (Brasavel.Profile.instance.GetRandomeShopOpenCount() < 4 &&
                scenarioMgr.scenarioData["3"]._rewardCompletion && ScenarioManager.instance.currentMissionID != "3" &&
                PlayerLevelExpData.instance.level >= 20 && UnityEngine.Random.Range(0, 100) < 25)
            {
                var gearCheck = new List<PlaneInfo>();

                // A second roll picks the class: 0 to 19 gives G, 20 to 59 gives S and 60 to 99
                // gives B, that is 20, 40 and 40 percent.
                int rand = UnityEngine.Random.Range(0, 100);
                string grade = "B";
                if (rand < 20)
                    grade = "G";
                else if (rand < 60)
                    grade = "S";
                else if (rand < 100)
                    grade = "B";

                for (int i = 1; i < 111; i++)
                {
                    // Classes are compared by enum name, so grade must spell a GearClass member
                    // exactly. One plane of that class from IDs 1 to 110 is offered, and the
                    // opening count goes up by one.
                    if (PlaneManager.instance.GetPlaneInfo(i).gearClass.ToString() == grade)
                    {
                        gearCheck.Add(PlaneManager.instance.GetPlaneInfo(i));
                    }
                }

                HomeShopingGUI.Instance.SetHomeShoping(new PlaneInfo(gearCheck[UnityEngine.Random.Range(0, gearCheck.Count)]));
                Brasavel.Profile.instance.AddRandomShopOpenCount();
            }
            else
            {
                // When no offer opens, the current state is resumed directly; Resume is not called
                // here when an offer opens.
                StateBase.currentState.Resume();
            }
        }
        private int GetLowLevelSkillGear()
        {
            int[] ids = { 1, 3, 4, 7, 10, 11,
							16, 17, 18, 20, 25, 33, 36, 
						41, 42, 43, 51, 58, 
						62, 63, 64, 66, 68, 75, 90,
						107
						};
            // Returns one of the listed IDs, each with equal chance.
            return ids[UnityEngine.Random.Range(0, ids.Length)];
        }
        private int GetNormalGearID()
        {
            // Starting at 2 forces at least one roll, and rolls repeat until the result is not 2,
            // giving an ID from 1 to 79 without 2.
            int gearID = 2;

            while (gearID == 2)
            {
                gearID = UnityEngine.Random.Range(1, 80);
            }

            return gearID;
        }
        private int GetRareGearID()
        {
            // The int Random.Range excludes 111, so IDs 80 to 110 are returned; with
            // GetNormalGearID this covers 1 to 110 except 2.
            return UnityEngine.Random.Range(80, 111);
        }
    }
}
