/*
 * Runs the ranking screen as a game state. Enter shows the Gear layer on the NGUI camera, resets
 * the player fighter and background, and opens the all-players tab. Each tab button clears the
 * grid and asks RankingSystem for a list; SetRenkingBoard then builds one RankingCell per entry
 * and selects the player's own row, or else the first row. Selecting a cell fills the ranker
 * panel, fetching that ranker's PlaneInfo on first use and caching it on the cell, and
 * ResultPlaneInfo requests the gear model that SetLoadModel places under _modelPos. The active tab
 * is read from where _selectRect sits, and Exit undoes the camera change and destroys the model
 * and cells.
 */
using UnityEngine;
using System.Collections.Generic;

using Brasavel;

namespace DuelX
{
    public class Rank : StateBase, IPopup
    {
        public UILabel _title;
        public UIScrollView _scrollView;
        public UIGrid _grid;

        [Header("Label")]
        public UILabel _allRanking;
        public UILabel _friendRanking;
        public UILabel _rankReward;
        public UILabel _th;
        public UILabel _scoreLabel;
        public UILabel _detail;

        [Header("UI")]
        public Transform _allRankingBtn;
        public Transform _friendRankingBtn;
        public Transform _selectRect;

        /// <summary>
        /// Cell whose choice marker is on and whose details fill the ranker panel.
        /// </summary>
        RankingCell _currentChoiceCell;

        [Header("Player Info")]
        public GameObject _rankerInfoRoot;
        public UILabel _nickname;
        public UISprite _topRankingImgIcon;
        public UILabel _ranking;
        public UILabel _score;
        public Transform _modelPos;
        /// <summary>
        /// The selected ranker's gear model; it is replaced on each new selection and destroyed on
        /// a tab switch and on Exit.
        /// </summary>
        Transform _gearModel;
        public UISprite _gearType;
        public UISprite _gearGrade;
        public UILabel _gearLevel;
        public UILabel _gearName;
        public UILabel _assembleCount;
        public SkillSlotInfoGUI _skillSlot;

        [Header("Season Label")]
        public UILabel _finishSeasonDay;
        public UILabel _finishSeasonDayValue;

        public RankingBoardRewardGUI _rewardGUI;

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

        void OnEnable()
        {
            _title.text = TextLanguage.GetText("Ranking");

            _allRanking.text = TextLanguage.GetText("AllRanking");
            _friendRanking.text = TextLanguage.GetText("FrdRanking");
            _rankReward.text = TextLanguage.GetText("RankReward");

            _th.text = TextLanguage.GetText("Th");
            _scoreLabel.text = TextLanguage.GetText("ScoreTh");
            _detail.text = TextLanguage.GetText("Detail");

            _finishSeasonDay.text = TextLanguage.GetText("fnsSsDay");
        }

        void SetFinishSeasonDay()
        {
            // The month and day of the season end are inserted into the localized format string.
            _finishSeasonDayValue.text = string.Format(TextLanguage.GetText("fnsSsDValue"), RankingSystem.instance.finishSeasonDay.Month, RankingSystem.instance.finishSeasonDay.Day);
        }

        public override void Enter()
        {
            gameObject.SetActive(true);

            SoundManager.instance.PlayBGMAndEffect(gameState);

            CamControl.camControl.SetTarget(null);
            Camera nguiCam = CamControl.camControl.nguiCam;
            // Adds the Gear layer so the gear model shows through the NGUI camera; Exit removes it
            // again.
            nguiCam.cullingMask |= 1 << LayerMask.NameToLayer("Gear");


            Fighter player = PlayFighterManager.instance.player;
            player.Init(true);

            BackgroundManager.instance.Reset(false, BackgroundKind.Map13, ObstacleKind.Null);

            StateMainGUI.instance.ShowGUI(false);

            // Opens on the all-players tab; when the grid holds no cells, its early return does
            // not apply and the list is requested.
            AllRankingButton();
        }

        public override void Exit()
        {
            CamControl.camControl.SetTarget(PlayFighterManager.instance.player);
            Camera nguiCam = CamControl.camControl.nguiCam;
            // XOR toggles the bit that Enter set, so it clears the bit only if it is still set at
            // this point.
            nguiCam.cullingMask ^= 1 << LayerMask.NameToLayer("Gear");

            if(_gearModel != null)
            {   
                Destroy(_gearModel.gameObject);
                _skillSlot.gameObject.SetActive(false);
            }

            // Removes every ranking cell so the board is rebuilt on the next visit.
            List<Transform> gridList = _grid.GetChildList();
            if (gridList.Count > 0)
            {
                for (int i = 0; i < gridList.Count; i++)
                {
                    Destroy(gridList[i].gameObject);
                }
            }

            RankingSystem.instance.InitRanker();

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

        public void AllRankingButton()
        {
            _allRanking.color = Color.white;
            // The inactive tab label is dimmed to about 55% opacity.
            _friendRanking.color = new Color(1, 1, 1, 0.549019635f);

            List<Transform> gridList = _grid.GetChildList();

            // Clicking the tab that is already shown, with cells loaded, stops here and sends no
            // new request; the label colours above are still applied.
            if (gridList.Count > 0
                && _selectRect.position == _allRankingBtn.position)
            {
                return;
            }

            // Moving _selectRect also records which tab is active; SetSelectCellGearModel reads
            // its position to choose the lookup call.
            _selectRect.position = _allRankingBtn.position;

            if (gridList.Count > 0)
            {
                for (int i = 0; i < gridList.Count; i++)
                {
                    Destroy(gridList[i].gameObject);
                }
            }

            _skillSlot.gameObject.SetActive(false);
            if (_gearModel != null)
            {
                Destroy(_gearModel.gameObject);
            }
            _rankerInfoRoot.SetActive(false);

            RankingSystem.instance.GetAllRanking(SetRenkingBoard);
        }

        public void FriendRankingButton()
        {
            _allRanking.color = new Color(1, 1, 1, 0.549019635f);
            _friendRanking.color = Color.white;

            List<Transform> gridList = _grid.GetChildList();

            // Same guard as AllRankingButton, tied to the friend tab position.
            if (gridList.Count > 0
                && _selectRect.position == _friendRankingBtn.position)
            {
                return;
            }

            _selectRect.position = _friendRankingBtn.position;

            if (gridList.Count > 0)
            {
                for (int i = 0; i < gridList.Count; i++)
                {
                    Destroy(gridList[i].gameObject);
                }
            }

            _skillSlot.gameObject.SetActive(false);
            if (_gearModel != null)
            {
                Destroy(_gearModel.gameObject);
            }
            _rankerInfoRoot.SetActive(false);

            RankingSystem.instance.GetFriendsRanking(SetRenkingBoard);
        }

        /// <summary>
        /// Called with the fetched rankers and the player's own rank. The season end date is shown
        /// even for an empty list; in that case no cells are built and the ranker panel stays
        /// hidden.
        /// </summary>
        void SetRenkingBoard(List<Ranker> list, int myRanking)
        {
            SetFinishSeasonDay();

            if (null == list
                || list.Count == 0)
                return;

            _rankerInfoRoot.SetActive(true);

            var prefab = Resources.Load<GameObject>("Prefab/GUI/RankingCell");
            Transform parent = _grid.transform;
            var myID = Profile.instance.localID;
            RankingCell tempCell = null;

            for (int i = 0; i < list.Count; i++)
            {
                GameObject cell = (GameObject)GameObject.Instantiate(prefab, parent);
                Transform cellTransform = cell.transform;

                // Provisional position i units down; Reposition below lays the cells out properly
                // once all of them exist.
                cellTransform.localPosition = Vector3.up * -i;
                cellTransform.localScale = Vector3.one;
                cellTransform.localRotation = Quaternion.identity;

                if (list[i] != null)
                {
                    RankingCell rankingCell = cell.GetComponent<RankingCell>();

                    // The player's own row is highlighted and becomes the selection, replacing the
                    // first row picked earlier; without a match, the first row stays selected. For
                    // example, with myRanking 3 the cell whose entry has rank 3 is chosen.
                    if (myRanking == list[i].rank)
                    {
                        rankingCell.SetRankingCell(list[i], true, true);
                        tempCell = rankingCell;
                    }
                    else
                    {
                        rankingCell.SetRankingCell(list[i], false, true);

                        if (i == 0)
                            tempCell = rankingCell;

                    }

                }
                else
                {
                    // A null entry still gets a cell, filled as empty, so the row count matches
                    // the list.
                    cell.GetComponent<RankingCell>().SetRankingCell(null, false, true);
                }

            }
            // The selection is applied before the grid is laid out and the scroll view is reset to
            // its start.
            SetSelectCellGearModel(tempCell);
            _grid.Reposition();
            _scrollView.ResetPosition();

        }

        public void RankingRewardButton()
        {
            RankingSystem.instance.CheckRankingReward(RankingRewardResult);
        }

        void RankingRewardResult(int ranking, int score)
        {
            _scrollView.gameObject.SetActive(false);
            if( _gearModel != null)
                _gearModel.gameObject.SetActive(false);

            // Hides the list and the model while the reward view is open; CloseRewardView, passed
            // as its close callback, shows them again. The reward itself is looked up from the
            // ranking.
            _rewardGUI.SetGUI(ranking, score, Calculator.GetRankingReward(ranking), CloseRewardView);
        }
        void CloseRewardView()
        {
            if(_gearModel != null)
                _gearModel.gameObject.SetActive(true);
            _scrollView.gameObject.SetActive(true);

        }

        public void SetSelectCellGearModel(RankingCell rankingCell)
        {
            _rankerInfoRoot.SetActive(true);

            // Reselecting the same cell only shows the panel.
            if(_currentChoiceCell != rankingCell)
            {
                if (_currentChoiceCell != null)
                {
                    _currentChoiceCell._choiceImage.SetActive(false);
                }

                _currentChoiceCell = rankingCell;

                _currentChoiceCell._choiceImage.SetActive(true);

                // PlaneInfo is fetched once per cell and then reused. The all tab looks a ranker
                // up by board ranking, the friend tab by SNS id and account type, and each
                // callback caches the result on its own cell even if the selection has moved on.
                if (rankingCell.planeInfo == null)
                {
                    if (_allRankingBtn.position == _selectRect.position)
                    {
                        RankingSystem.instance.GetPlayerData(rankingCell.boardRanking, info => { rankingCell.planeInfo = info; if (_currentChoiceCell == rankingCell) ResultPlaneInfo(info); });
                    }
                    else
                    {
                        RankingSystem.instance.GetFriendPlayerData(rankingCell.snsID, Profile.instance.accountType, info => { rankingCell.planeInfo = info; if (_currentChoiceCell == rankingCell) ResultPlaneInfo(info); });
                    }
                }
                else
                {
                    ResultPlaneInfo(rankingCell.planeInfo);
                }
                
                _nickname.text = rankingCell._nickname.text;

                _ranking.text = rankingCell._rank.text;

                // int.Parse needs the cell's rank label to hold a plain integer; that rank picks
                // the top-rank icon.
                _topRankingImgIcon.spriteName = Calculator.GetTopRankImgIcon(int.Parse(rankingCell._rank.text));

                _score.text = rankingCell._score.text;

            }
        }

        void ResultPlaneInfo(PlaneInfo planeInfo)
        {
            // Caches the result on the current cell. Requests call this only while the cell they
            // were made for is still selected.
            _currentChoiceCell.planeInfo = planeInfo;

            _gearType.spriteName = Calculator.GetGearTypeIconName(planeInfo);
            _gearType.color = Calculator.GearAssembleCountToColor(planeInfo.assembleCount);

            _gearGrade.spriteName = Calculator.GearGradeSpriteNmae(planeInfo.assembleCount);

            _gearLevel.text = planeInfo.level.ToString();
            
            // The key is Gear followed by planeKind formatted with D4, which zero-pads an integer
            // to four digits, so 12 becomes Gear0012.
            _gearName.text = TextLanguage.GetText(string.Format("Gear{0:D4}", planeInfo.planeKind));
                
            _assembleCount.text = planeInfo.assembleCount.ToString();

            _skillSlot.SetSkillSlot(planeInfo);

            // The model arrives asynchronously in SetLoadModel, which swaps out any previous
            // model.
            PlaneManager.instance.PlaneKindToPrefabInstance(planeInfo.planeModel, SetLoadModel);

            _skillSlot.gameObject.SetActive(true);
            _skillSlot.SetSkillSlot(planeInfo);
        }

        void SetLoadModel(GameObject obj)
        {
            if (_gearModel != null)
            {
                Destroy(_gearModel.gameObject);
            }

            _gearModel = obj.transform;

            // Parented under _modelPos with a fixed local pose; the scaling multiplies the
            // prefab's own scale, so a scale of 1 becomes 0.4.
            _gearModel.parent = _modelPos;
            _gearModel.localPosition = new Vector3(-68, 10, -200);
            _gearModel.localEulerAngles = new Vector3(15, 190, 0);
            
            _gearModel.localScale *= 0.4f;

            // The booster mesh is hidden for this static display.
            obj.GetComponent<PlaneModel>()._boosterModeling.SetActive(false);
        }

        public void ShowGearDetailInfoButton()
        {
            _modelPos.gameObject.SetActive(false);
            _scrollView.gameObject.SetActive(false);
            _rankerInfoRoot.SetActive(false);

            // The list, panel and model stay hidden while the detail view is open;
            // CloseGearDetailInfo restores them and sets the Gear layer on the camera again.
            DetailGearInfoGUI.SetDetailGearInfoGUI(_currentChoiceCell.planeInfo, transform.parent, true, CloseGearDetailInfo);
        }
        void CloseGearDetailInfo()
        {
            CamControl.camControl.nguiCam.cullingMask |= 1 << LayerMask.NameToLayer("Gear");
            _modelPos.gameObject.SetActive(true);
            _scrollView.gameObject.SetActive(true);
            _rankerInfoRoot.SetActive(true);
        }

        public void BackButton()
        {
            SoundManager.instance.PlayOneShotGUI(SoundManager.instance._button);

            // Leaving goes through SwitchState, which calls Exit here to undo the camera change
            // and clear the board.
            StateBase.SwitchState(GameState.Main);
        }
    }
}
