using System;
using System.Collections.Generic;
using System.Linq;
using Brasavel;
using DuelX;
using UnityEngine;
using Xunit;

/// <summary>The main menu, from the first run on.</summary>
public class MainMenuTests
{
	/// <summary>What a reward can add to: gold, jewels, fuel, the reward items and the planes.</summary>
	static int[] Holdings()
	{
		return new[]
		{
			MoneySystem.instance.GetMoney(MoneyKind.Gold),
			MoneySystem.instance.GetMoney(MoneyKind.Jewel),
			FuelSystem.instance.fuelCount,
			ItemManager.instance.GetItemCount(NewItemKind.Exp70),
			ItemManager.instance.GetItemCount(NewItemKind.Workmanship70),
			ItemManager.instance.GetItemCount(NewItemKind.Exp200),
			ItemManager.instance.GetItemCount(NewItemKind.Workmanship200),
			PlaneInventory.instance.planes.Count,
		};
	}

	/// <summary>The daily bonus popup's button, whose callback the menu passes only on a new day.</summary>
	static void WeekReward()
	{
		typeof(Main).GetMethod("WeekReward", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.Invoke(UnityEngine.Object.FindObjectOfType<Main>(), null);
		EngineHost.Frame();
	}

	static int[] Gained(int[] before)
	{
		int[] now = Holdings();
		for (int i = 0; i < now.Length; i++)
			now[i] -= before[i];
		return now;
	}

	/// <summary>One of the five daily rewards, times the bonus: 5 jewels, 200 gold, 1 fuel, 1 Exp70 or 1 Workmanship70 for the
	/// mission (10 jewels and 300 gold for the daily bonus).</summary>
	static void AssertOneReward(int[] gained, int jewel, int gold, int times)
	{
		int[][] rewards =
		{
			new[] { 0, jewel * times, 0, 0, 0, 0, 0, 0 },
			new[] { gold * times, 0, 0, 0, 0, 0, 0, 0 },
			new[] { 0, 0, times, 0, 0, 0, 0, 0 },
			new[] { 0, 0, 0, times, 0, 0, 0, 0 },
			new[] { 0, 0, 0, 0, times, 0, 0, 0 },
		};
		Assert.Contains(string.Join(",", gained), rewards.Select(r => string.Join(",", r)));
	}

	/// <summary>The daily bonus popup's OK, then the week attendance it opens, closed.</summary>
	static void CloseDailyBonus()
	{
		TestGame.Send("_yesNoPopup", "IdentifyButton");
		EngineHost.Run(1);
		TestGame.Send("WeekAttendanceGUI(Clone)", "Close");
	}

	static List<object> WeekAttendance()
	{
		return ((Dictionary<string, object>)MsJson.Deserialize(Profile.instance.WeekAttendance))["WeekAttendance"] as List<object>;
	}

	static void SetDailyMission(DailyMission kind, int count, bool rewarded, DateTime day)
	{
		PlayerPrefsElite.SetString("DailyMsTime", day.Date.ToString("yyyy-MM-dd HH:mm:ss"));
		PlayerPrefsElite.SetInt("DailyMsKind", (int)kind);
		PlayerPrefsElite.SetInt("DailyMsCount", count);
		PlayerPrefsElite.SetInt("DailyMsGetRwd", rewarded ? 1 : 0);
		DailyMissionSystem.instance.Init();
	}

	[Fact]
	public void FirstRunPlaysTheIntroAndTutorial113ThenTheLobbyShowsThePlayer()
	{
		TestGame.StartAsGuest();
		Assert.Equal(GameState.Main, StateBase.gameState);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<IntroMoviePanel>());
		Assert.False(StateBase.currentState.gameObject.activeSelf);
		TestGame.Send("Clipping", "Close");
		EngineHost.Run(3);
		Assert.Equal(GameState.Play, StateBase.gameState);
		Assert.Equal("113", ScenarioManager.instance.currentMissionID);
		// Its first four steps go on as the stick is pushed the way each line says.
		DialogueBox box = DialogueGUI.instance._dialogueBox;
		TestGame.Tap();
		EngineHost.Run(1);
		foreach ((string way, string drag) in new[] { ("left", "-100,0"), ("right", "100,0"), ("up", "0,100"), ("down", "0,-100") })
		{
			Assert.Contains(way, box._zinaTalk.text);
			TestGame.Tap();
			TestGame.Send("Joystick", "OnPress", "true");
			TestGame.Send("Joystick", "OnDrag", drag);
			EngineHost.Run(2);
			TestGame.Send("Joystick", "OnPress", "false");
		}
		Assert.Equal(TextLanguage.GetText("snro113-step5-1"), box._talk.text);
		// Lined up on the enemy that came in, the raised stick goes back to its depth, as after each push.
		UISprite stick = Joystick.joystick._moveCenterTrans.GetComponent<UISprite>();
		for (int i = 0; i < 20 && stick.depth != 201; i++)
		{
			if (DialogueGUI.instance.isOpenDialogue)
				TestGame.Tap();
			EngineHost.Run(1);
		}
		TestGame.Send("Joystick", "OnPress", "true");
		TestGame.Send("Joystick", "OnDrag", "100,0");
		for (int i = 0; i < 50 && stick.depth == 201; i++)
			EngineHost.Run(0.1f);
		Assert.Equal(1, stick.depth);

		TestGame.StartAtMain();

		Main main = (Main)StateBase.currentState;
		Assert.True(main.gameObject.activeSelf);
		Assert.Equal(Profile.instance.currentNickname, main._playerName.text);
		Assert.Equal(PlayerLevelExpData.instance.level.ToString(), main._playerLevel.text);
		Assert.Equal("20", main._playerExp.text);
		DailyMissionBase mission = DailyMissionSystem.instance.dailyMission;
		Assert.EndsWith("\n" + mission.count + "/" + mission.maxCount, main._dailyMsExp.text);
		StateMainGUI bar = StateMainGUI.instance;
		Assert.True(bar._topBar.activeSelf);
		Assert.True(bar._buttons.activeSelf);
		Assert.Equal(MoneySystem.instance.GetMoney(MoneyKind.Gold).ToString(), bar._goldLabel.text);
		Assert.Equal(FuelSystem.instance.fuelCount + "/10", bar._fuelLabel.text);
	}

	[Fact]
	public void TheDailyBonusAndWeekAttendanceComeOnceADay()
	{
		string dataPath = TestGame.StartPastFirstTutorial();
		int[] before = Holdings();
		TestGame.BackToMain();
		EngineHost.Run(1);

		YesNoPopup popup = MessageBox.instance._yesNoPopup;
		Assert.True(popup.gameObject.activeSelf);
		Assert.StartsWith(TextLanguage.GetText("DailyBonus"), popup._message.text);
		AssertOneReward(Gained(before), 10, 300, 1);

		before = Holdings();
		TestGame.Send("_yesNoPopup", "IdentifyButton");
		EngineHost.Run(1);
		WeekAttendanceGUI week = UnityEngine.Object.FindObjectOfType<WeekAttendanceGUI>();
		Assert.True(week._checkIcon[0].activeSelf);
		Assert.Equal(new[] { 200, 0, 0, 0, 0, 0, 0, 0 }, Gained(before));
		Assert.Single(WeekAttendance());
		TestGame.Send("WeekAttendanceGUI(Clone)", "Close");

		// Back in the game later the same day: nothing more.
		before = Holdings();
		TestGame.Restart(dataPath);
		Assert.Equal(new int[8], Gained(before));
		Assert.False(MessageBox.instance._yesNoPopup.gameObject.activeSelf);
		Assert.Single(WeekAttendance());

		// The next day: a new bonus, and the second attendance day gives 10 fuel.
		PlayerPrefs.SetInt("SAVE_DAILY_REWARD_DAY", DateTime.Now.AddDays(-1).Day);
		PlayerPrefs.SetInt("SAVE_DAILY_REWARD_MONTH", DateTime.Now.AddDays(-1).Month);
		PlayerPrefs.SetInt("SAVE_DAILY_REWARD_YEAR", DateTime.Now.AddDays(-1).Year);
		Profile.instance.WeekAttendance = "{\"WeekAttendance\":[\"" + DateTime.Now.Date.AddDays(-1) + "\"]}";
		PlayerPrefs.Save();
		before = Holdings();
		TestGame.Restart(dataPath);
		AssertOneReward(Gained(before), 10, 300, 1);
		before = Holdings();
		TestGame.Send("_yesNoPopup", "IdentifyButton");
		Assert.Equal(new[] { 0, 0, 10, 0, 0, 0, 0, 0 }, Gained(before));
		Assert.Equal(2, WeekAttendance().Count);
	}

	[Fact]
	public void TheWeekAttendanceRewardsEachDayInTurnAndAFullWeekNoMore()
	{
		TestGame.StartAtMain();
		CloseDailyBonus();
		int[][] days =
		{
			new[] { 200, 0, 0, 0, 0, 0, 0, 0 },
			new[] { 0, 0, 10, 0, 0, 0, 0, 0 },
			new[] { 0, 0, 0, 0, 0, 2, 0, 0 },
			new[] { 0, 0, 0, 0, 0, 0, 3, 0 },
			new[] { 0, 20, 0, 0, 0, 0, 0, 0 },
			new[] { 2000, 0, 0, 0, 0, 0, 0, 0 },
			new[] { 0, 0, 0, 0, 0, 0, 0, 1 },
		};
		for (int day = 0; day < 7; day++)
		{
			// The days before today, already attended.
			List<string> earlier = new List<string>();
			for (int d = day; d > 0; d--)
				earlier.Add("\"" + DateTime.Now.Date.AddDays(-d) + "\"");
			Profile.instance.WeekAttendance = "{\"WeekAttendance\":[" + string.Join(",", earlier) + "]}";
			int[] before = Holdings();
			WeekReward();
			Assert.Equal(days[day], Gained(before));
			Assert.Equal(day + 1, WeekAttendance().Count);

			// Opened again the same day: the checks, no reward.
			before = Holdings();
			WeekReward();
			Assert.Equal(new int[8], Gained(before));
			Assert.Equal(day + 1, WeekAttendance().Count);
		}
		Assert.Equal(GearClass.P, PlaneInventory.instance.planes.Values.Last().gearClass);

		// After seven days the week is over: the popup no longer opens.
		int count = UnityEngine.Object.FindObjectsOfType<WeekAttendanceGUI>().Length;
		WeekReward();
		Assert.Equal(count, UnityEngine.Object.FindObjectsOfType<WeekAttendanceGUI>().Length);
		EngineHost.Run(1);
	}

	[Fact]
	public void TheDailyMissionCountsStageClearsAndPaysOnceWhenFinished()
	{
		TestGame.StartAsGuest();
		// Two stages were cleared earlier today; tutorial 113 is the third.
		SetDailyMission(DailyMission.StageClearCount, 2, false, DateTime.Now);
		TestGame.Send("Clipping", "Close");
		EngineHost.Run(3);
		TestGame.WinWithDebugHook();
		TestGame.LeaveResult();
		TestGame.BackToMain();
		EngineHost.Run(1);
		CloseDailyBonus();

		Main main = (Main)StateBase.currentState;
		Assert.Equal(3, DailyMissionSystem.instance.dailyMission.count);
		Assert.EndsWith("3/3", main._dailyMsExp.text);
		Assert.True(main._dailyMsRwdBtn.activeSelf);

		int[] before = Holdings();
		TestGame.Send("Main", "GetDailyReward");
		AssertOneReward(Gained(before), 5, 200, 3);
		Assert.False(main._dailyMsRwdBtn.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("DailyMsGetRwd"));

		before = Holdings();
		TestGame.Send("Main", "GetDailyReward");
		Assert.Equal(new int[8], Gained(before));
	}

	[Fact]
	public void TheDailyMissionPaysNothingBeforeItIsFinishedNorTwiceADay()
	{
		TestGame.StartAtMain();
		CloseDailyBonus();
		DailyMissionSystem system = DailyMissionSystem.instance;
		SetDailyMission(DailyMission.EnemyKillCount, 0, false, DateTime.Now);
		DailyMissionBase mission = system.dailyMission;

		// Other events don't count; kills do, up to the target.
		mission.AddStageClearCount(1);
		mission.AddUseBooster();
		mission.AddUseSkill();
		mission.AddEnemyKillCount(9);
		Assert.Equal(9, mission.count);
		int[] before = Holdings();
		Assert.False(system.GetReward());
		Assert.Equal(new int[8], Gained(before));

		mission.AddEnemyKillCount(5);
		Assert.Equal(10, mission.count);
		Assert.True(system.GetReward());
		AssertOneReward(Gained(before), 5, 200, 3);

		// Logged in again the same day: the progress and the paid reward are kept.
		system.Init();
		Assert.Equal(10, system.dailyMission.count);
		before = Holdings();
		Assert.False(system.GetReward());
		Assert.Equal(new int[8], Gained(before));

		// A mission of an earlier day gives way to a fresh one.
		SetDailyMission(DailyMission.UseBooster, 3, true, DateTime.Now.AddDays(-1));
		Assert.Equal(0, system.dailyMission.count);
		Assert.False(system.dailyMission.isReward);
	}

	[Fact]
	public void TheSpecialPackageUnpaidGrantsNothingAndTellsThePlayer()
	{
		TestGame.StartAtMain();
		CloseDailyBonus();
		int[] before = Holdings();

		TestGame.Send("Main", "SpecialShopButton");
		Assert.NotNull(GameObject.Find("SpecialPackageGUI(Clone)"));
		Assert.False(StateMainGUI.instance._topBar.activeSelf);
		TestGame.Send("SpecialPackageGUI(Clone)", "BuyPackage1Button");
		Assert.Equal(TextLanguage.GetText("YouBuyThis"), MessageBox.instance._yesNoPopup._message.text);
		// The popup's confirm is its second button.
		TestGame.Send("_yesNoPopup", "NoButton");
		EngineHost.Run(1);

		Assert.True(MessageBox.instance._messageBox.activeSelf);
		Assert.Equal(TextLanguage.GetText("BuyFi"), MessageBox.instance._messageLabel.text);
		Assert.Equal(new int[8], Gained(before));
		TestGame.Tap();
		TestGame.Send("SpecialPackageGUI(Clone)", "Close");
		EngineHost.Run(1);
		Assert.Null(GameObject.Find("SpecialPackageGUI(Clone)"));
		Assert.True(StateMainGUI.instance._topBar.activeSelf);
	}

	[Fact]
	public void APaidSpecialPackageIsGrantedOnce()
	{
		TestGame.StartAtMain();
		CloseDailyBonus();
		TestGame.Send("Main", "SpecialShopButton");
		int[] before = Holdings();

		Prime31.GoogleIAB.SetNextPurchaseSucceeds();
		TestGame.Send("SpecialPackageGUI(Clone)", "BuyPackage1Button");
		TestGame.Send("_yesNoPopup", "NoButton");
		EngineHost.Run(1);
		Assert.Equal(new[] { 5000, 150, 100, 0, 0, 10, 10, 0 }, Gained(before));
		Assert.Equal(TextLanguage.GetText("BuyScs"), MessageBox.instance._messageLabel.text);
		TestGame.Tap();

		// The next purchase is unpaid again, and the last one's handlers are gone.
		before = Holdings();
		TestGame.Send("SpecialPackageGUI(Clone)", "BuyPackage1Button");
		TestGame.Send("_yesNoPopup", "NoButton");
		EngineHost.Run(1);
		Assert.Equal(new int[8], Gained(before));
	}

	[Fact]
	public void TheRewardedAdButtonGrantsNothing()
	{
		TestGame.StartAtMain();
		CloseDailyBonus();
		int[] before = Holdings();

		// Watched or not, the menu's video sets no reward of its own.
		TestGame.Send("Main", "OnRewardAdsButtonClick");
		EngineHost.Run(2);
		AdmobManager.SetNextVideoWatched();
		TestGame.Send("Main", "OnRewardAdsButtonClick");
		EngineHost.Run(2);

		Assert.Equal(new int[8], Gained(before));
		Assert.Equal(GameState.Main, StateBase.gameState);
	}
}
