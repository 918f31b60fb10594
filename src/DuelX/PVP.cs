/*
 * Runs the PVP ranking screen as a game state that is also registered as a popup. Enter pushes the
 * popup, shows the Gear layer on the NGUI camera, makes sure a player plane exists and asks
 * PVPManager for the ranking. PVPManager answers through the SetRenkingBoard callback, which
 * builds one cell per ranker and selects one. Selecting a cell fills the ranker panel, fetches
 * that ranker's plane info once and caches it on the cell, then loads the 3D gear model through a
 * second callback. Exit undoes this work, and PVPStart charges gold before launching the match
 * mission.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DuelX
{
    public class PVP : StateBase, IPopup
    {
        public UILabel _title;
        public UILabel _pvpstart;
        public UILabel _info;

        public UIScrollView _scrollView;
        public UIGrid _grid;
        public UILabel _th;
        public UILabel _scoreLabel;

        /// <summary>
        /// The cell whose choice image is on; SetSelectCellGearModel and ResultPlaneInfo read and
        /// update it.
        /// </summary>
        RankingCell _currentChoiceCell;

        [Header("Player Info")]
        public GameObject _rankerInfoRoot;
        public UILabel _nickname;
        public UISprite _rankTopImgIcon;
        public UILabel _ranking;
        public UILabel _score;

        public Transform _modelPos;
        /// <summary>
        /// The loaded gear model instance; it is destroyed before a new model is attached, on
        /// refresh and on Exit.
        /// </summary>
        Transform _gearModel;

        public UISprite _gearType;
        public UISprite _gearGrade;
        public UILabel _gearLevel;
        public UILabel _gearName;
        public UILabel _assembleCount;

        public SkillSlotInfoGUI _skillSlot;

        public UILabel _detailLabel;

        #region Activate_1차 문자
        /// <summary>
        /// Runs on every activation, including Resume, so the static labels always show the current
        /// language.
        /// </summary>
        void OnEnable()
        {
            _title.text = TextLanguage.GetText("PVP");
            _pvpstart.text = TextLanguage.GetText("PVPStart");

            _th.text = TextLanguage.GetText("Th");
            _scoreLabel.text = TextLanguage.GetText("ScoreTh");

            _detailLabel.text = TextLanguage.GetText("Detail");
        }
        #endregion

        #region popup interface
        public IPopup getInstance()
        {
            return this;
        }

        /// <summary>
        /// Closing through the popup system takes the same path as the back button and switches to
        /// the Main state.
        /// </summary>
        public void Close()
        {
            BackButton();
        }
        #endregion

        #region StateBase
        public override void Enter()
        {
            PopupManager.getInstance.Push(this);

            gameObject.SetActive(true);
            SoundManager.instance.PlayBGMAndEffect(gameState);

            // Detaches the camera from the player while this screen is open; Exit points it back
            // at the player.
            CamControl.camControl.SetTarget(null);
            CamControl.camControl.nguiCam.cullingMask |= 1 << LayerMask.NameToLayer("Gear");

            _title.text = TextLanguage.GetText("PVP");
            _info.text = TextLanguage.GetText("Hangar");

            // Creates the player plane at the origin only when none exists yet, so re-entering
            // reuses the same fighter.
            if (PlayFighterManager.instance.player == null)
                PlayFighterManager.instance.player = PlaneManager.instance.CreatePlayerPlane(PlaneInventory.instance.currentPlaneInfo, Vector3.zero, true);

            PlayFighterManager.instance.player.state = FighterState.NonControl;
             
            Fighter player = PlayFighterManager.instance.player;
            player.Init(true);
            BackgroundManager.instance.Reset(false, BackgroundKind.Map13, ObstacleKind.Null);
            StateMainGUI.instance.ShowGUI(false);

            PVPManager.instance.InitRanker();
            SetPVPRanking();
        }

        public override void Exit()
        {
            PopupManager.getInstance.Pop();

            CamControl.camControl.SetTarget(PlayFighterManager.instance.player);
            // XOR flips the Gear bit that Enter set with OR.
            CamControl.camControl.nguiCam.cullingMask ^= 1 << LayerMask.NameToLayer("Gear");

            if (_gearModel != null)
            {
                Destroy(_gearModel.gameObject);
                _skillSlot.gameObject.SetActive(false);
            }

            // Destroys the ranking cells so the next Enter builds the board from scratch.
            List<Transform> childs = _grid.GetChildList();
            if (childs.Count > 0)
            {
                for (int i = 0; i < childs.Count; i++)
                {
                    Destroy(childs[i].gameObject);
                }
            }

            PVPManager.instance.InitRanker();

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Pause and Resume only toggle visibility, so the board, the selection and the model are
        /// kept.
        /// </summary>
        public override void Pause()
        {
            gameObject.SetActive(false);
        }

        public override void Resume()
        {
            gameObject.SetActive(true);
        }
        #endregion

        void SetPVPRanking()
        {
            List<Transform> childs = _grid.GetChildList();
            if (childs.Count > 0)
            {
                for (int i = 0; i < childs.Count; i++)
                {
                    Destroy(childs[i].gameObject);
                }
            }

            _skillSlot.gameObject.SetActive(false);
            if (_gearModel != null)
            {
                Destroy(_gearModel.gameObject);
            }

            _rankerInfoRoot.SetActive(false);
            // Hides the ranker panel until the ranking arrives in SetRenkingBoard, which shows it
            // again only when the list is non-empty.
            PVPManager.instance.GetPVPRanking(new RankingList(SetRenkingBoard));
        }

        void SetRenkingBoard(List<Ranker> list, int myRanking)
        {
            // A null or empty list leaves the board empty and the ranker panel hidden.
            if (list == null || list.Count == 0)
                return;

            _rankerInfoRoot.SetActive(true);

            var cellPrefab = Resources.Load<GameObject>("Prefab/GUI/RankingCell");
            Transform parent = _grid.transform;

            string localID = Brasavel.Profile.instance.localID;

            RankingCell cellToSelect = null;

            for (int i = 0; i < list.Count; i++)
            {
                var cellObj = Instantiate(cellPrefab, parent) as GameObject;
                Transform t = cellObj.transform;
                // Cell i starts i units below the grid origin, for example i = 3 gives y = -3.
                // _grid.Reposition after the loop sets the final layout.
                t.localPosition = Vector3.up * -i;
                t.localScale = Vector3.one;
                t.localRotation = Quaternion.identity;

                if (list[i] != null)
                {
                    RankingCell rankingCell = cellObj.GetComponent<RankingCell>();

                    // The player's own row is highlighted and chosen. The continue skips the
                    // first-row check, so the own row wins the selection wherever it appears in
                    // the list.
                    if (myRanking == list[i].rank)
                    {
                        rankingCell.SetRankingCell(list[i], true);
                        cellToSelect = rankingCell;
                        continue;
                    }

                    rankingCell.SetRankingCell(list[i]);

                    if (i == 0)
                        cellToSelect = rankingCell;
                }
                else
                    cellObj.GetComponent<RankingCell>().SetRankingCell(null);
            }

            // The selection runs only after all cells exist, so the chosen cell is already in the
            // grid.
            if (cellToSelect != null)
                SetSelectCellGearModel(cellToSelect);

            _grid.Reposition();
            _scrollView.ResetPosition();
        }

        public void SetSelectCellGearModel(RankingCell rankingCell)
        {
            // Rows with an empty rank label are ignored, so int.Parse below never receives an
            // empty string.
            if (rankingCell._rank.text == string.Empty)
                return;

            // Selecting the row that is already chosen does nothing.
            if (_currentChoiceCell != rankingCell)
            {
                if (_currentChoiceCell != null)
                    _currentChoiceCell._choiceImage.SetActive(false);

                _currentChoiceCell = rankingCell;
                _currentChoiceCell._choiceImage.SetActive(true);

                // The plane info is fetched once per cell and cached on it. If the user picks
                // another row before the reply arrives, the info is still cached, but the panel is
                // not overwritten.
                if (rankingCell.planeInfo == null)
                    PVPManager.instance.GetPlayerData(rankingCell.boardRanking, new EventPlaneInfoResult(info =>
                    {
                        rankingCell.planeInfo = info;
                        if (_currentChoiceCell == rankingCell)
                            ResultPlaneInfo(info);
                    }));
                else
                    ResultPlaneInfo(rankingCell.planeInfo);

                _nickname.text = rankingCell._nickname.text;
                _ranking.text = rankingCell._rank.text;
                _rankTopImgIcon.spriteName = Calculator.GetTopRankImgIcon(int.Parse(rankingCell._rank.text));
                _score.text = rankingCell._score.text;
            }
        }

        void ResultPlaneInfo(PlaneInfo planeInfo)
        {
            // Keeps the cell's cache filled, including when this is called with data that was
            // already cached.
            _currentChoiceCell.planeInfo = planeInfo;
            _gearType.spriteName = Calculator.GetGearTypeIconName(planeInfo);
            _gearType.color = Calculator.GearAssembleCountToColor(planeInfo.assembleCount);
            _gearGrade.spriteName = Calculator.GearGradeSpriteNmae(planeInfo.assembleCount);
            _gearLevel.text = planeInfo.level.ToString();
            // The localization key is the zero-padded plane kind, for example planeKind 7 gives
            // "Gear0007".
            _gearName.text = TextLanguage.GetText(string.Format("Gear{0:D4}", planeInfo.planeKind));
            _assembleCount.text = planeInfo.assembleCount.ToString();
            _skillSlot.SetSkillSlot(planeInfo);

            // The model arrives asynchronously in SetLoadModel.
            PlaneManager.instance.PlaneKindToPrefabInstance(planeInfo.planeModel, new EventGameObjectResult(SetLoadModel));

            _skillSlot.gameObject.SetActive(true);
            _skillSlot.SetSkillSlot( planeInfo );
        }

        void SetLoadModel(GameObject obj)
        {
            // Removes the previous model so only one sits under _modelPos.
            if (_gearModel != null)
            {
                Destroy(_gearModel.gameObject);
            }

            _gearModel = obj.transform;
            _gearModel.parent = _modelPos;
            _gearModel.localPosition = new Vector3(-68, 10, -200);
            _gearModel.localEulerAngles = new Vector3(15, 190, 0);
            // Scales relative to the prefab's own scale, for example 1 becomes 0.4.
            _gearModel.localScale *= 0.4f;

            obj.GetComponent<PlaneModel>()._boosterModeling.SetActive(false);
        }

        /// <summary>
        /// Hides the model and ranking UI while the detail view is open. The detail view calls
        /// CloseGearDetailInfo to restore them.
        /// </summary>
        public void ShowGearDetailInfoButton()
        {
            _modelPos.gameObject.SetActive(false);
            _scrollView.gameObject.SetActive(false);
            _rankerInfoRoot.SetActive(false);

            // Reads the current cell's cached plane info, so it expects a selection whose info has
            // already loaded.
            DetailGearInfoGUI.SetDetailGearInfoGUI( _currentChoiceCell.planeInfo, transform.parent, true, new EventCall(CloseGearDetailInfo));
        }

        void CloseGearDetailInfo()
        {
            // Sets the Gear layer bit on the NGUI camera again before the model is shown.
            CamControl.camControl.nguiCam.cullingMask |= 1 << LayerMask.NameToLayer("Gear");
            _modelPos.gameObject.SetActive(true);
            _scrollView.gameObject.SetActive(true);
            _rankerInfoRoot.SetActive(true);
        }

        public void PVPStart()
        {
            // The mission level is set to Trainee before any fuel or gold check.
            MissionLevelSystem.instance.currentMissionLevel = MissionLevel.Trainee;

            // Only an exact fuel count of zero blocks the match. The model is hidden behind the
            // message box, and the callback shows it again.
            if (FuelSystem.instance.fuelCount == 0)
            {
                _modelPos.gameObject.SetActive(false);
                MessageBox.instance.YesNoPopup(TextLanguage.GetText("PlayCountErrorMessage"), string.Empty, TextLanguage.GetText("Identify"), null, new EventCall(() =>
                {
                    _modelPos.gameObject.SetActive(true);
                }), NGUIText.Alignment.Left, 25, "icon_exclamation");
            }
            else
            {
                // A match costs 50 gold, which is taken before mission "127" is played and the
                // current plane info is sent to the server.
                if (MoneySystem.instance.GetMoney(MoneyKind.Gold) >= 50)
                {
                    MoneySystem.instance.ConsumeMoney(MoneyKind.Gold, 50);
                    ScenarioManager.instance.PlayMission("127");
                    PlaneInventory.instance.SetServerCurrentPlaneInfo(true);
                }
                else
                {
                    // Not enough gold shows the same message box pattern as the fuel check, hiding
                    // the model until the callback runs.
                    _modelPos.gameObject.SetActive(false);
                    MessageBox.instance.YesNoPopup(TextLanguage.GetText("GoldErrorMessage"), string.Empty, TextLanguage.GetText("Identify"), null, new EventCall(() =>
                    {
                        _modelPos.gameObject.SetActive(true);
                    }), NGUIText.Alignment.Left, 25, "icon_exclamation");
                }
            }
        }

        public void InfoButton()
        {
            StateBase.SwitchState(GameState.Info);
        }

        public void BackButton()
        {
            // Plays the button sound before switching states; Exit then tears this screen down.
            SoundManager.instance.PlayOneShotGUI(SoundManager.instance._button);
            StateBase.SwitchState(GameState.Main);
        }
    }
}
