/*
 * Drives the pre-mission screen as a state that also registers itself on the popup stack, so
 * closing it from there returns to the scenario map. Enter fills localized labels, item buttons
 * and the current plane's name and level, and points the touch-mode camera at the player fighter.
 * It can also divert straight into certain missions not yet completed. The arrow buttons and the
 * gear list step through PlaneInventory.planeIndexList and call ChangePlaneModel, which spawns the
 * chosen fighter and flies it in. GameStartButton checks fuel before launching the mission, and
 * Exit passes the chosen plane to SetServerCurrentPlaneInfo.
 */
using UnityEngine;
using DuelX;
using Exploder;
using System.Collections.Generic;
using System;

namespace DuelX
{
    public class PlayReady : StateBase, IPopup
    {
        public GameObject _readyGUI;
        public Camera _mainGUICam;
        public GameObject _scrollViewPrefab;
        public Transform _topLeft;
        public Transform _bottomRight;
        public UILabel _gearLevel;
        public UILabel _gearName;
        public Transform _workmanshipItemBtn;
        public UILabel _scenarioLevel;
        public UILabel _sceanrioNameNumber;
        public ItemChoiceButton[] _itemChoiceButtons;
        /// <summary>
        /// The plane shown in the panel and used for index lookups. ChangePlaneModel sets it before
        /// its early return, so it can differ from PlaneInventory.currentPlaneInfo when no player
        /// fighter exists.
        /// </summary>
        private PlaneInfo _currentPlaneInfo;

        [Header("UILabel")]
        public UILabel _title;
        public UILabel _gameStart;
        public UILabel _inventory;
        public UILabel _detail;
        [Header("Left/Right Button")]
        public GameObject _left;
        public GameObject _right;
        [Header("New Gear Image")]
        public GameObject _newImg;
        #region IPopup methods

        public IPopup getInstance()
        {
            return this;
        }

        public void Close()
        {
            // Closing from the popup stack acts like the back button: it pops this entry and
            // returns to the scenario map.
            BackButton();
        }

        #endregion IPopup methods

        public void OnEnable()
        {
            // Runs on each activation and is also called by CloseGearListView, so the new-plane
            // badge reflects the inventory after browsing.
            _newImg.SetActive(PlaneInventory.instance.IsNewPlane());
        }
        
        public override void Enter()
        {
            // Pushed here and popped by GameStartButton or BackButton, so each way out pops it
            // once.
            PopupManager.getInstance.Push(this);
            _readyGUI.SetActive(true);
            _title.text = TextLanguage.GetText("PlayReady");
            _gameStart.text = TextLanguage.GetText("GameStart");
            _inventory.text = TextLanguage.GetText("Inventory");
            _detail.text = TextLanguage.GetText("Detail");

            SoundManager.instance.PlayBGMAndEffect(gameState);
            CamControl camControl = CamControl.camControl;
            // Exit sets the camera back to Normal mode.
            camControl.camMode = CamMode.TouchControl;
            camControl.SetTarget(PlayFighterManager.instance.player);
            StateMainGUI.instance.ShowGUI(true);
            this.gameObject.SetActive(true);
            ItemManager.instance.InitSelectItem();
            for (int i = 0; i < _itemChoiceButtons.Length; i++)
            {
                _itemChoiceButtons[i].SetGUI();
            }
            _scenarioLevel.text = ScenarioManager.instance._scenarioNumberName;
            _currentPlaneInfo = PlaneInventory.instance.currentPlaneInfo;
            _gearLevel.text = _currentPlaneInfo.level.ToString();
            _gearName.text = TextLanguage.GetText(Calculator.TemplateIDToPrefabName(_currentPlaneInfo.planeKind));

            // Some missions are preceded by a mission not yet completed: "1" first runs "114" and
            // "16" first runs "123". A plane at exactly level 10 runs "117" once. Each diversion
            // returns before SetLeftRight, so the arrows are not updated.
            switch (ScenarioManager.instance.currentMissionID)
            {
                case "1":
                    if (ScenarioManager.instance.CheckMissionCompleteState("114") == false)
                    {
                        ScenarioManager.instance.PlayMission("114");
                        return;
                    }
                    break;
                case "16":
                    if (ScenarioManager.instance.CheckMissionCompleteState("123") == false)
                    {
                        ScenarioManager.instance.PlayMission("123");
                        return;
                    }

                    break;
            }
            if (_currentPlaneInfo.level == 10 && ScenarioManager.instance.CheckMissionCompleteState("117") == false)
            {
                ScenarioManager.instance.PlayMission("117");
                return;
            }
            PlaneInventory inven = PlaneInventory.instance;
            SetLeftRight(inven, inven.currentPlaneInfo);
        }
        public void ShowPlaneListView()
        {
            PlaneInventory inven = PlaneInventory.instance;
            _readyGUI.SetActive(false);
            // Sets the Gear layer's bit in the GUI camera's culling mask so that layer is drawn
            // while the list is open; & 0x1f keeps the shift within 0 to 31.
            CamControl.camControl.nguiCam.cullingMask |= 1 << (LayerMask.NameToLayer("Gear") & 0x1f);
            GearListView.instance.ShowGearListGUI(inven.planes, new List<PlaneInfo>() { PlayFighterManager.instance.player.planeInfo }, ChangePlaneModel, CloseGearListView);
        }
        private void CloseGearListView()
        {
            _readyGUI.SetActive(true);
            OnEnable();
            // XOR flips the bit back, which clears it because ShowPlaneListView set it;
            // ShowDetailGearInfo and CloseGearDetailInfo pair the same way.
            CamControl.camControl.nguiCam.cullingMask ^= 1 << (LayerMask.NameToLayer("Gear") & 0x1f);
        }
        public void LeftButton()
        {
            SoundManager.instance.PlayOneShotGUI(SoundManager.instance._choiceGear);
            PlaneInventory inven = PlaneInventory.instance;
            // IndexOf returns -1 when the shown plane is not in the list; decrementing gives -2
            // and nothing changes, whereas RightButton would move to index 0.
            int currentIndex = inven.planeIndexList.IndexOf(inven.PlaneInfoToUID(_currentPlaneInfo));
            currentIndex--;
            if (currentIndex >= 0)
            {
                ChangePlaneModel(inven.IndexToPlaneInfo(currentIndex));
            }
        }
        public void RightButton()
        {
            SoundManager.instance.PlayOneShotGUI(SoundManager.instance._choiceGear);
            PlaneInventory inven = PlaneInventory.instance;
            int currentIndex = inven.planeIndexList.IndexOf(inven.PlaneInfoToUID(_currentPlaneInfo));
            currentIndex++;
            // Movement stops at the last index, so with 3 planes index 2 stays where it is.
            if (currentIndex < inven.planeIndexList.Count)
            {
                ChangePlaneModel(inven.IndexToPlaneInfo(currentIndex));
            }
        }
        public void ChangePlaneModel(PlaneInfo planeInfo)
        {
            _currentPlaneInfo = planeInfo;
            PlayFighterManager playerFighterMgr = PlayFighterManager.instance;
            // Nothing is spawned without a player fighter or when the plane is already current,
            // and in those cases the labels and arrows are not refreshed.
            if (playerFighterMgr.player == null || PlaneInventory.instance.currentPlaneInfo == planeInfo)
            {
                return;
            }
            PlaneInventory inventory = PlaneInventory.instance;
            inventory.currentPlaneInfo = planeInfo;
            Fighter oldPlayer = playerFighterMgr.player;
            // The new fighter appears 20 units left of the camera in x, at a random height from
            // -20 to 20 and at the old fighter's depth. It is then sent to the old fighter's
            // position while the old one is removed and the camera switches to the new fighter.
            Vector3 createPos = new Vector3(CamControl.camControl._thisTrans.position.x - 20, UnityEngine.Random.Range(-20f, 20f), oldPlayer.thisTrans.position.z);
            Fighter newPlayer = PlaneManager.instance.CreatePlayerPlane(planeInfo, createPos, false);
            playerFighterMgr.player = newPlayer;
            newPlayer.SetMoveTarget(oldPlayer.thisTrans.position);
            oldPlayer.CameraOutRemove();
            CamControl.camControl.PlaneChageCam(newPlayer, 1f);

            _gearLevel.text = planeInfo.level.ToString();
            _gearName.text = TextLanguage.GetText(Calculator.TemplateIDToPrefabName(planeInfo.planeKind));
            SetLeftRight(inventory, planeInfo);
        }

        private void SetLeftRight(PlaneInventory inven, PlaneInfo currentPlaneInfo)
        {
            // With 3 planes, index 0 hides the left arrow, 1 shows both and 2 hides the right. A
            // single plane hides both, because the first branch checks Count > 1.
            int currentIndex = inven.planeIndexList.IndexOf(inven.PlaneInfoToUID(currentPlaneInfo));
            if (currentIndex == 0)
            {
                _left.SetActive(false);
                _right.SetActive(inven.planeIndexList.Count > 1);
            }
            else if (currentIndex == inven.planeIndexList.Count - 1)
            {
                _left.SetActive(true);
                _right.SetActive(false);
            }
            else
            {
                _left.SetActive(true);
                _right.SetActive(true);
            }
        }

        public override void Exit()
        {
            // Runs on every way out, so the plane chosen here goes to SetServerCurrentPlaneInfo
            // even after backing out.
            PlaneInventory.instance.SetServerCurrentPlaneInfo(true);
            CamControl.camControl.camMode = CamMode.Normal;
            // The gear list GUI is destroyed only if it was ever created.
            if (GearListView._gearListView != null)
            {
                GearListView.instance.DestroyGUI();
            }
            this.gameObject.SetActive(false);
        }
        public override void Pause()
        {
            this.gameObject.SetActive(false);
        }
        public override void Resume()
        {
            // Item buttons are redrawn on resume, as in Enter.
            for (int i = 0; i < _itemChoiceButtons.Length; i++)
            {
                _itemChoiceButtons[i].SetGUI();
            }

            this.gameObject.SetActive(true);
        }

        public void GameStartButton()
        {
            // 연료 충분한지 버튼부터 체크
            if (FuelSystem.instance.fuelCount >= MissionLevelSystem.instance.NeedFuel(MissionLevelSystem.instance.currentMissionLevel))
            {
                // An item info popup may sit above this screen; it is popped first so that the
                // second Pop removes this screen's own entry.
                if (PopupManager.getInstance.GetTop() is ItemInfoPopupGUI)
                {
                    PopupManager.getInstance.Pop();
                }
                PopupManager.getInstance.Pop();
                ScenarioManager scenarioMgr = ScenarioManager.instance;

                // A plane of level 5 or more diverts once to "124", and missions "1" and "3"
                // divert once to "115" and "116"; otherwise the current mission starts. After
                // success, Play chains "115" back to "1" and "116" back to "3".
                if (_currentPlaneInfo.level >= 5 && ScenarioManager.instance.CheckMissionCompleteState("124") == false)
                {
                    ScenarioManager.instance.PlayMission("124");
                    return;
                }

                switch (scenarioMgr.currentMissionID)
                {
                    case "1":
                        if (ScenarioManager.instance.CheckMissionCompleteState("115") == false)
                        { ScenarioManager.instance.PlayMission("115"); return; }
                        break;
                    case "3":
                        if (ScenarioManager.instance.CheckMissionCompleteState("116") == false)
                        { ScenarioManager.instance.PlayMission("116"); return; }
                        break;
                }
                scenarioMgr.PlayMission(scenarioMgr.currentMissionID);
            }
            else
            {
                // With too little fuel, mission "122" runs once, with the current mission stored
                // in nextMissionID first. Later shortages show a yes/no box whose second button
                // opens the fuel exchange.
                if (ScenarioManager.instance.CheckMissionCompleteState("122") == false)
                {
                    ScenarioManager.instance.nextMissionID = ScenarioManager.instance.currentMissionID;
                    ScenarioManager.instance.PlayMission("122");
                    return;
                }
                MessageBox.instance.YesNoPopup
                   (TextLanguage.GetText("PlayCountErrorMessage"),
                   TextLanguage.GetText("Identify"), TextLanguage.GetText("AddFuel"), null, AddFuel,
                   NGUIText.Alignment.Left, 25, "icon_exclamation");
                // The plane list scroll view is hidden while the box is shown; MessageBoxClose
                // shows it again.
                if (PlaneListScrollView._planeListScrollView != null)
                {
                    PlaneListScrollView._planeListScrollView.gameObject.SetActive(false);
                }
            }
        }
        private void AddFuel()
        {
            StateMainGUI.instance._shopExchange.ShowExchangeGUI(ExchangeUnitKind.Fuel, null);
        }
        private void MessageBoxClose()
        {
            if (PlaneListScrollView._planeListScrollView != null)
            {
                PlaneListScrollView._planeListScrollView.gameObject.SetActive(true);
            }
        }
        public void BackButton()
        {
            PopupManager.getInstance.Pop();
            SoundManager.instance.PlayOneShotGUI(SoundManager.instance._button);
            StateBase.SwitchState(GameState.ScenarioMap);
        }
        public void ViewButton()
        {
            // Hides or shows the ready panel without touching the camera or the fighter.
            _readyGUI.SetActive(!_readyGUI.activeSelf);
        }

        public void ShowDetailGearInfo()
        {
            // Uses the same Gear bit pairing as the gear list, and hides the scroll view until
            // CloseGearDetailInfo shows it again.
            CamControl.camControl.nguiCam.cullingMask |= 1 << (LayerMask.NameToLayer("Gear") & 0x1f);
            if (PlaneListScrollView._planeListScrollView != null)
            {
                PlaneListScrollView._planeListScrollView.gameObject.SetActive(false);
            }
            DetailGearInfoGUI.SetDetailGearInfoGUI(PlayFighterManager.instance.player.planeInfo, this.transform.parent, true, CloseGearDetailInfo);
        }

        private void CloseGearDetailInfo()
        {
            CamControl.camControl.nguiCam.cullingMask ^= 1 << (LayerMask.NameToLayer("Gear") & 0x1f);
            if (PlaneListScrollView._planeListScrollView != null)
            {
                PlaneListScrollView._planeListScrollView.gameObject.SetActive(true);
            }


        }
    }
}
