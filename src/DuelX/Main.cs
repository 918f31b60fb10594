/*
 * Runs the main menu state. Start grants a random daily bonus at most once per calendar day, and
 * accepting it can open the week-attendance panel. Until scenario mission "113" is complete, Enter
 * only plays the intro movie, which starts that mission when it closes. After that, Enter builds
 * or reuses the player plane, sets the camera and background, and fills in the level and exp
 * labels. The buttons switch to other states, and some are gated: shop, gamble and collection need
 * scenario "3"'s reward to be complete, and PVP needs level 10.
 */
using UnityEngine;
using System.Collections.Generic;

using Brasavel;

namespace DuelX
{
    public class Main : StateBase {
		public UILabel _playerName;
		public UILabel _playerLevel;
		public UILabel _playerExp;
		public UISlider _playerExpProgress;

		public UILabel _pvp;			//대결 pvp
		public UILabel _play;			//플레이 play

		public GameObject _hangar;      //격납고 collection
        public GameObject _shop;		//상점 shop
        public GameObject _gamble;		//덧씌우기 gamble
        public GameObject _ranking;		//랭킹 ranking
        public GameObject _collection;	//수집 collection

		[Header("Daily Mission")]
		[Space]
		public UILabel _dailyMsLabel;
		public UILabel _dailyMsExp;
		public GameObject _dailyMsRwdBtn;
		public UILabel _dailyRwdBtnLabel;

		[Header("Special Package")]
		[Space]
		public UILabel _specialPackageLabel;

        /// <summary>
        /// Start runs once for this component, unlike Enter, which runs again on every Resume, so
        /// the daily bonus check does not repeat when returning to this screen.
        /// </summary>
        void Start()
        {
			ShowDailyBonusAndWeekAttendance();
        }

		public void SetLabel()
        {

			_pvp.text = TextLanguage.GetText("PVP");			//대결
			_play.text = TextLanguage.GetText("PLAY");			//플레이

			//데일리 텍스트
			_dailyMsLabel.gameObject.SetActive(true);
			DailyMissionSystem dms = DailyMissionSystem.instance;
			_dailyMsLabel.text = TextLanguage.GetText("DailyMs");
			// Shows the localized mission name above a progress count such as "3/5".
			_dailyMsExp.text = string.Format("{0}\n{1}/{2}", TextLanguage.GetText(dms.dailyMissionKind.ToString()), 
				dms.dailyMission.count, dms.dailyMission.maxCount);

			// The reward button appears only when the mission is finished and its reward has not
			// yet been claimed.
			if (dms.dailyMission.isReward == false && 
				dms.dailyMission.IsMissionFinish()){
					_dailyMsRwdBtn.SetActive(true);
					_dailyRwdBtnLabel.text = TextLanguage.GetText("GetReward");
				}
			else{
				_dailyMsRwdBtn.SetActive(false);	
			}
			
			_specialPackageLabel.text = TextLanguage.GetText("SPkg");
        }

        public override void Enter() {
			SetLabel();

			// The intro branch skips all of the menu setup below for this call.
			if (!ScenarioManager.instance.CheckMissionCompleteState("113")) {
				GameObject introMovie = Instantiate(Resources.Load<GameObject>("Prefab/DirectionObject/IntroMovie"));
				Transform introMovieTrans = introMovie.transform;
				introMovieTrans.parent = transform.root;
				// The movie is scaled by the screen aspect relative to 16:9. At 1920×1080 the
				// factor is 1.0; at 2340×1080 it is about 2.167 / 1.778 ≈ 1.22.
				float defaultRatio = 1280f/720f;
				float ratio = (float)Screen.width/(float)Screen.height;
				introMovieTrans.localScale = Vector3.one*(ratio/defaultRatio);
				introMovieTrans.localRotation = Quaternion.identity;
				introMovieTrans.localPosition = Vector3.zero;
				IntroMoviePanel introMoviePanel = introMovieTrans.FindChild("Clipping").GetComponent<IntroMoviePanel>();
				introMoviePanel._isFirstIntro = true;
				introMoviePanel.closeCallback = () => {
					ScenarioManager.instance.PlayMission("113");
				};
			} else {
				SoundManager.instance.PlayBGMAndEffect(gameState);

				gameObject.SetActive(true);
				// A plane is created only when none exists; on later entries the existing one is
				// reset with Init.
				if (PlayFighterManager.instance.player == null)
				{
					PlayFighterManager.instance.player = PlaneManager.instance.CreatePlayerPlane(PlaneInventory.instance.currentPlaneInfo, Vector3.zero, true);
				}
				PlayFighterManager.instance.player.state = FighterState.NonControl;
				Fighter player = PlayFighterManager.instance.player;
				player.Init(true);
				CamControl.camControl.camMode = CamMode.Acceleration;
				BackgroundManager.instance.Reset(false, BackgroundKind.Map13, ObstacleKind.Null);

				//main UI 보이게함

				StateMainGUI.instance.ShowGUI(true);

				PlayerLevelExpData playerLevelExpData = PlayerLevelExpData.instance;
				_playerLevel.text = playerLevelExpData.level.ToString();
				_playerName.text = Brasavel.Profile.instance.currentNickname;
				// Below the maximum level, the bar shows current exp over the exp needed for the
				// next level. At the maximum level it is pinned to full.
				if (LevelExpData.GetMaxLevel() != playerLevelExpData.level)
					_playerExpProgress.value = (float)(playerLevelExpData.currentLevelExp / playerLevelExpData.nextLevelNeedExp);
				else
					_playerExpProgress.value = 1f;
				// The label shows the bar as a truncated percent: a value of 0.456 shows as 45.
				_playerExp.text = ((int)(_playerExpProgress.value * 100f)).ToString(); ;
			}
		}

        public override void Exit() {
			gameObject.SetActive(false);
		}
		public override void Pause() {
			gameObject.SetActive(false);
		}
		public override void Resume() {
			// Resume re-runs Enter so the labels, exp bar and daily mission state are refreshed
			// after returning from another screen.
			Enter();
			gameObject.SetActive(true);
		}

		public void GetDailyReward(){
			DailyMissionSystem dms = DailyMissionSystem.instance;
			// The button is hidden only when DailyMissionSystem reports that the reward was
			// granted.
			if (dms.GetReward()){
				_dailyMsRwdBtn.SetActive(false);
			}
		}

		public void PlayButton()
		{
            SoundManager.instance.PlayButtonSound();
			SwitchState(GameState.ScenarioMap); // 출격(play : 원래 battle)
		}
		public void InfoButton()
		{
            SoundManager.instance.PlayButtonSound();
			// With no planes in the inventory, the button only plays its sound.
			if(PlaneInventory.instance.planes.Count > 0)
                SwitchState(GameState.Info); // 격납고(Collection : 원래 donate(기부)) 
		}
		public void ShopButton()
		{
            SoundManager.instance.PlayButtonSound();

			// The shop stays closed until the reward for scenario "3" is complete; the gamble and
			// collection buttons use the same check.
			if (ScenarioManager.instance.scenarioData["3"]._rewardCompletion == false){
				MessageBox.instance.YesNoPopup(TextLanguage.GetText("MsgScenario3ClearCondition"), string.Empty, 
											   TextLanguage.GetText("Identify"), null, null, NGUIText.Alignment.Left, 25, "icon_exclamation");
				return;
			}

			SwitchState(GameState.Shop);  // 상점 shop
		}
        public void RankButton()
        {
        }

		public void PVPButton()
		{
			SoundManager.instance.PlayButtonSound();
			
			// PVP needs level 10, and the same 10 is formatted into the warning text.
			if (PlayerLevelExpData.instance.level >= 10)
			{
				SwitchState(GameState.PVP);
			}
			else{
				MessageBox.instance.YesNoPopup(string.Format(TextLanguage.GetText("MsgPlayerLevelShort"), 10), string.Empty, TextLanguage.GetText("Identify"), null, null, NGUIText.Alignment.Left, 25, "icon_exclamation");
			}
		}

		public void GambleButton()
		{
            SoundManager.instance.PlayButtonSound();
			if (ScenarioManager.instance.scenarioData["3"]._rewardCompletion == false){
				MessageBox.instance.YesNoPopup(TextLanguage.GetText("MsgScenario3ClearCondition"), string.Empty, 
											   TextLanguage.GetText("Identify"), null, null, NGUIText.Alignment.Left, 25, "icon_exclamation");
				return;
			}

			SwitchState(GameState.Gamble); // 덧씌우기 gamble
		}

		public void CollectionButton()
		{
            SoundManager.instance.PlayButtonSound();
			if (ScenarioManager.instance.scenarioData["3"]._rewardCompletion == false){
				MessageBox.instance.YesNoPopup(TextLanguage.GetText("MsgScenario3ClearCondition"), string.Empty, 
											   TextLanguage.GetText("Identify"), null, null, NGUIText.Alignment.Left, 25, "icon_exclamation");
				return;
			}
			// The collection view opens over this state; Pause hides the menu, and the close
			// callback resumes the current state.
			CollectionViewGUI.instance.ShowGearListGUI(() => {
				currentState.Resume();
			}, "All");
			Pause();
		}

		void ShowDailyBonusAndWeekAttendance()
		{
			int year = System.DateTime.Now.Year;
			int dYear = PlayerPrefs.GetInt("SAVE_DAILY_REWARD_YEAR", System.DateTime.Now.Year);
			int month = System.DateTime.Now.Month;
			int dMonth = PlayerPrefs.GetInt("SAVE_DAILY_REWARD_MONTH", System.DateTime.Now.Month);
			int day = System.DateTime.Now.Day;
			// With no saved date, the year and month default to today but the day defaults to
			// yesterday, so the first launch always counts as a new day.
			int dDay = PlayerPrefs.GetInt("SAVE_DAILY_REWARD_DAY", System.DateTime.Now.Day - 1);

			// A difference in any one of the day, month or year counts as a new day.
			if (day != dDay || month != dMonth || year != dYear)
			{
				PlayerPrefs.SetInt("SAVE_DAILY_REWARD_YEAR", year);
				PlayerPrefs.SetInt("SAVE_DAILY_REWARD_MONTH", month);
				PlayerPrefs.SetInt("SAVE_DAILY_REWARD_DAY", day);
				// The new date is saved before the reward is granted, so the bonus is given at
				// most once for that date.
				PlayerPrefs.Save();

				// The integer overload excludes the upper bound, so the value is 0 to 4, one for
				// each case below.
				int reward = Random.Range(0, 5);

				switch (reward)
				{
					case 0:
						MoneySystem.instance.AddMoney(MoneyKind.Jewel, 10);
						// WeekReward is passed as the popup's callback, so the week-attendance
						// panel can follow the daily bonus message.
						MessageBox.instance.YesNoPopup(TextLanguage.GetText("DailyBonus") + "\n\nReward 10 Jewel", string.Empty,
							TextLanguage.GetText("Identify"), null, WeekReward, NGUIText.Alignment.Center, 40, "ShopIcon_J3");
						break;
					case 1:
						MoneySystem.instance.AddMoney(MoneyKind.Gold, 300);
						MessageBox.instance.YesNoPopup(TextLanguage.GetText("DailyBonus") + "\n\nReward 300 Gold", string.Empty,
							TextLanguage.GetText("Identify"), null, WeekReward, NGUIText.Alignment.Center, 40, "ShopIcon_G4");
						break;
					case 2:
						FuelSystem.instance.AddPlayCount(1);
						MessageBox.instance.YesNoPopup(TextLanguage.GetText("DailyBonus") + "\n\nReward 1 Fuel", string.Empty,
							TextLanguage.GetText("Identify"), null, WeekReward, NGUIText.Alignment.Center, 40, "ShopIcon_B4");
						break;
					case 3:
						ItemManager.instance.AddItemCount(NewItemKind.Exp70, 1);
						MessageBox.instance.YesNoPopup(TextLanguage.GetText("DailyBonus") + "\n\nReward 1 Exp Item", string.Empty,
							TextLanguage.GetText("Identify"), null, WeekReward, NGUIText.Alignment.Center, 40, "item_ExpItem");
						break;
					case 4:
						ItemManager.instance.AddItemCount(NewItemKind.Workmanship70, 1);
						MessageBox.instance.YesNoPopup(TextLanguage.GetText("DailyBonus") + "\n\nReward 1 Workmanship Item", string.Empty,
							TextLanguage.GetText("Identify"), null, WeekReward, NGUIText.Alignment.Center, 40, "item_WorkmanshipItem");
						break;
				}

			}
		}


		void WeekReward()
		{
			// Profile.WeekAttendance holds JSON whose "WeekAttendance" entry is the list of days
			// already rewarded.
			Dictionary<string, object> weekReward = MsJson.Deserialize(Profile.instance.WeekAttendance) as Dictionary<string, object>;
			List<object> rewarded = weekReward["WeekAttendance"] as List<object>;
			// The panel appears only while fewer than seven days have been rewarded.
			if (rewarded.Count < 7)
			{
				GameObject prefabGUI = Instantiate(Resources.Load<GameObject>("Prefab/GUI/WeekAttendanceGUI"));
				Transform prefabTrans = prefabGUI.transform;
				prefabTrans.parent = transform;
				prefabTrans.localPosition = Vector3.zero;
				prefabTrans.localScale = Vector3.one;
				prefabGUI.GetComponent<WeekAttendanceGUI>().ShowGUI(weekReward);
			}
		}

	public void OnRewardAdsButtonClick()
	{
		// The video is shown with a null callback, so nothing here reacts when it ends.
		AdmobManager.Instance.ShowVideo(null);
	}

	public void SpecialShopButton()
	{
		GameObject specialShopPkg = Instantiate(Resources.Load<GameObject>("Prefab/GUI/SpecialPackageGUI"));
		Transform cashTrans = specialShopPkg.transform;
		cashTrans.parent = transform;
		cashTrans.localPosition = Vector3.zero;
		cashTrans.localRotation = Quaternion.identity;
		cashTrans.localScale = Vector3.one;
		// Both the shared main GUI and this state's "GUI" child are hidden while the package panel
		// is open; the close callback shows them again.
		StateMainGUI.instance.ShowGUI(false);
		Transform guiTrans = transform.FindChild("GUI");
		guiTrans.gameObject.SetActive(false);

		specialShopPkg.GetComponent<SpecialPackageGUI>().closeCallback = ()=>
		{
			guiTrans.gameObject.SetActive(true);
			StateMainGUI.instance.ShowGUI(true);
		};
	}
    }
}
