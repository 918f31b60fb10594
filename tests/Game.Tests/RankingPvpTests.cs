/*
 * Checks ranking, friends, invites, PVP and the league when no server answers. Each test starts
 * the game through TestGame, drives the UI by sending messages to objects by name, and advances
 * frames with EngineHost.Run. It then checks the game state, the message box, gold and fuel. After
 * a request that would reach the server, the tests call AssertNetworkError and then CloseMessage,
 * in that order.
 */
using System;
using System.Linq;
using Brasavel;
using DuelX;
using Facebook.Unity;
using UnityEngine;
using Xunit;

/// <summary>Ranking, friends, PVP and league, with no server reachable.</summary>
public class RankingPvpTests
{
	/// <summary>The message box is up with the code's offline answer.</summary>
	static void AssertNetworkError()
	{
		// The expected text comes from TextLanguage, so the check follows whatever the text table
		// holds for that key.
		Assert.True(MessageBox.instance._messageBox.activeSelf);
		Assert.Equal(TextLanguage.GetText("MsgNetworkError"), MessageBox.instance._messageLabel.text);
	}

	/// <summary>
	/// One tap dismisses the box. The assert makes sure it is gone, so a later AssertNetworkError
	/// only sees a box opened by a later request.
	/// </summary>
	static void CloseMessage()
	{
		TestGame.Tap();
		Assert.False(MessageBox.instance._messageBox.activeSelf);
	}

	[Fact]
	public void TheRankButtonOpensTheBoardAndBothBoardsAnswerOffline()
	{
		TestGame.StartAtMain();
		TestGame.Send("StateMainGUI", "RankButton");
		// One frame lets the board's request fail and raise the message box.
		EngineHost.Run(1);

		Assert.Equal(GameState.Rank, StateBase.gameState);
		Rank rank = (Rank)StateBase.currentState;
		Assert.Equal("Ranking", rank._title.text);
		Assert.False(StateMainGUI.instance._buttons.activeSelf);
		Assert.False(rank._rewardGUI.gameObject.activeSelf);
		AssertNetworkError();
		Assert.True(MessageBox.instance._warningIcon.activeSelf);
		// With no answer, the board adds no rows to its grid.
		Assert.Equal(0, rank._grid.transform.childCount);
		CloseMessage();

		// The friends board makes its own request and fails the same way.
		TestGame.Send("Rank", "FriendRankingButton");
		EngineHost.Run(1);
		AssertNetworkError();
		Assert.Equal(0, rank._grid.transform.childCount);
		CloseMessage();

		TestGame.Send("Rank", "BackButton");
		Assert.Equal(GameState.Main, StateBase.gameState);
		Assert.True(StateMainGUI.instance._buttons.activeSelf);
	}

	[Fact]
	public void TheSeasonRewardAnswersOfflineAndPaysNothing()
	{
		TestGame.StartAtMain();
		TestGame.Send("StateMainGUI", "RankButton");
		EngineHost.Run(1);
		CloseMessage();
		// Gold is read after the first error box is closed, so the comparison covers only the
		// reward button.
		int gold = MoneySystem.instance.GetMoney(MoneyKind.Gold);

		TestGame.Send("Rank", "RankingRewardButton");
		EngineHost.Run(1);

		AssertNetworkError();
		// The reward window stays shut and gold is unchanged, so nothing is paid without a server.
		Assert.False(((Rank)StateBase.currentState)._rewardGUI.gameObject.activeSelf);
		Assert.Equal(gold, MoneySystem.instance.GetMoney(MoneyKind.Gold));
	}

	[Fact]
	public void ANewBestStoryScoreIsSentAfterTheMissionAndAnsweredOffline()
	{
		// Tutorial 113 has been played: a tutorial sends no score.
		TestGame.StartPastFirstTutorial();
		Assert.False(MessageBox.instance._messageBox.activeSelf);

		// Mission 2 is won twice. The first win expects the error box from sending the score; the
		// second expects no box.
		for (int play = 0; play < 2; play++)
		{
			// The mission the map's node would choose.
			ScenarioManager.instance.currentMissionID = "2";
			TestGame.Send("ScenarioMap", "NextButton");
			EngineHost.Run(2);
			TestGame.Send("PlayReady", "GameStartButton");
			EngineHost.Run(2);
			Assert.Equal(ScenarioKind.Mission, ScenarioManager.instance.currentMission.scenarioKind);
			TestGame.WinWithDebugHook();

			// A score above zero shows the win was scored, so the missing box in the second play
			// does not come from an empty score.
			Assert.True(ScenarioManager.instance.scenarioData["2"]._score > 0);
			if (play == 0)
			{
				AssertNetworkError();
				CloseMessage();
			}
			else
			{
				// The same score again is no new best: nothing is sent.
				Assert.False(MessageBox.instance._messageBox.activeSelf);
			}
			TestGame.Send("PlayResultView", "NextButton");
			EngineHost.Run(2);
		}
	}

	[Fact]
	public void FuelToAFacebookFriendOnTheBoardRunsToTheOfflineAnswer()
	{
		TestGame.StartAtMain();
		string friendID = Guid.NewGuid().ToString("N");
		FB.AddTestFriend(friendID, "Wingmate", false);
		TestGame.FacebookLogin();
		TestGame.Send("StateMainGUI", "RankButton");
		EngineHost.Run(1);
		CloseMessage();

		// The friend's row as the friends board makes it from a server answer, which never comes here.
		Rank rank = (Rank)StateBase.currentState;
		// The row is built from the ranking cell prefab under the board's grid, so it sits where
		// server rows would.
		GameObject row = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/GUI/RankingCell"), rank._grid.transform);
		// The row is renamed so TestGame.Send can reach its button by name.
		row.name = "FriendRow";
		RankingCell cell = row.GetComponent<RankingCell>();
		// The row carries the friend's generated id, so the fuel button targets that id.
		cell.SetRankingCell(new Ranker(2, "Wingmate", 1200, friendID, 0), false, true);
		Assert.True(cell._fuelEnableButton.activeSelf);

		TestGame.Send("FriendRow", "FuelButton");
		// The 3D model is hidden while the confirm popup is up.
		Assert.False(rank._modelPos.gameObject.activeSelf);
		Assert.Equal(string.Format(TextLanguage.GetText("MsgSendFuelTarget"), "Wingmate"), MessageBox.instance._yesNoPopup._message.text);
		// The confirm button is the popup's second one.
		TestGame.Send("_yesNoPopup", "NoButton");
		EngineHost.Run(1);

		AssertNetworkError();
		// The failed request leaves the friend unrecorded and the fuel button enabled, so the send
		// can be tried again.
		Assert.False(FuelSendManager.instance.CheckIsSendID(friendID));
		Assert.True(cell._fuelEnableButton.activeSelf);
	}

	[Fact]
	public void TheInviteListShowsInvitableFriendsAndAnInviteGoesThroughFacebook()
	{
		TestGame.StartAtMain();
		string friendID = Guid.NewGuid().ToString("N");
		FB.AddTestFriend(friendID, "Rookie", true);
		TestGame.FacebookLogin();

		TestGame.Send("StateMainGUI", "InviteButton");
		Assert.False(StateBase.currentState.gameObject.activeSelf);
		Assert.False(StateMainGUI.instance._buttons.activeSelf);
		// Single also checks that exactly one cell shows the friend's name.
		InviteCell cell = UnityEngine.Object.FindObjectsOfType<InviteCell>().Single(c => c._label.text == "Rookie");
		// One cell is created for each invitable friend that FacebookSystem holds.
		Assert.Equal(FacebookSystem.facebook.invitableFriends.Count, UnityEngine.Object.FindObjectsOfType<InviteCell>().Length);
		cell.gameObject.name = "RookieCell";

		TestGame.Send("RookieCell", "InviteButton");
		Assert.Equal(string.Format(TextLanguage.GetText("RequestInvite"), "Rookie"), MessageBox.instance._yesNoPopup._message.text);
		TestGame.Send("_yesNoPopup", "NoButton");
		EngineHost.Run(1);

		// The app request went out; recording the invite needs the server.
		AssertNetworkError();
		Assert.False(InviteManager.instance.CheckIsInviteID(friendID));
		CloseMessage();

		TestGame.Send("InviteListGUI(Clone)", "Close");
		EngineHost.Run(1);
		Assert.True(StateBase.currentState.gameObject.activeSelf);
		Assert.True(StateMainGUI.instance._buttons.activeSelf);
	}

	[Fact]
	public void PvpSpendsGoldAndFuelAndFightsTheActorOpponents()
	{
		TestGame.StartAtMain();
		// PVP needs level 10, as the refusal test shows.
		TestGame.RaiseLevelTo(10);
		int gold = MoneySystem.instance.GetMoney(MoneyKind.Gold);
		int fuel = FuelSystem.instance.fuelCount;

		TestGame.Send("Main", "PVPButton");
		Assert.Equal(GameState.PVP, StateBase.gameState);
		EngineHost.Run(1);
		// The PVP board is the server's.
		AssertNetworkError();
		CloseMessage();

		TestGame.Send("PVP", "PVPStart");
		// The 50 gold is charged when the match starts, before any play.
		Assert.Equal(gold - 50, MoneySystem.instance.GetMoney(MoneyKind.Gold));
		Assert.Equal("127", ScenarioManager.instance.currentMissionID);
		Assert.IsType<ScenarioPVP>(ScenarioManager.instance.currentMission);
		EngineHost.Run(2);

		Assert.Equal(GameState.Play, StateBase.gameState);
		// The opponent's nickname and plane come from actor player 23 in ActorPlayerManager.
		ActorPlayerInfo actor = ActorPlayerManager.instance.GetActorPlayerInfo(23);
		Assert.Equal(actor.name, MessageBox.instance._enemyNickname.text);
		Fighter enemy = Assert.Single(PlayFighterManager.instance.enemys);
		Assert.Equal(actor.planeInfo.planeKind, enemy.planeInfo.planeKind);

		TestGame.Send("GameManager", "MissionClear");
		EngineHost.Run(3);
		Assert.Equal(TextLanguage.GetText("PVPResult"), PlayResultView.Instance._title.text);
		// One fuel is spent by the time the result shows.
		Assert.Equal(fuel - 1, FuelSystem.instance.fuelCount);
		// No kill against the scenario's opponents: 0 * 20 - 30.
		Assert.Equal("-30", PlayResultView.Instance._score.text);
		// These frames let the result view finish before Next returns to the PVP screen.
		EngineHost.Run(6);
		TestGame.Send("PlayResultView", "NextButton");
		EngineHost.Run(1);
		Assert.Equal(GameState.PVP, StateBase.gameState);
	}

	/// <summary>Leaving a match from the pause menu keeps the 50 gold paid, spends no fuel and returns to Main.</summary>
	[Fact]
	public void PvpIsLeftFromThePauseMenuForMain()
	{
		TestGame.StartAtMain();
		TestGame.RaiseLevelTo(10);
		int gold = MoneySystem.instance.GetMoney(MoneyKind.Gold);
		int fuel = FuelSystem.instance.fuelCount;
		TestGame.Send("Main", "PVPButton");
		EngineHost.Run(1);
		CloseMessage();
		TestGame.Send("PVP", "PVPStart");
		EngineHost.Run(3);

		// Back opens the pause menu, whose exit button leaves the match.
		TestGame.Back();
		TestGame.Send("ExitButton", "OnClick");
		EngineHost.Run(1);
		Assert.Equal(GameState.Main, StateBase.gameState);
		Assert.Equal(gold - 50, MoneySystem.instance.GetMoney(MoneyKind.Gold));
		// The match never reached its result, where the previous test sees one fuel spent, so fuel
		// is unchanged.
		Assert.Equal(fuel, FuelSystem.instance.fuelCount);
	}

	[Fact]
	public void PvpIsRefusedUnderLevelTenWithoutFuelAndUnderFiftyGold()
	{
		TestGame.StartAtMain();
		// Below level 10 the button stays on Main and shows a popup naming level 10.
		TestGame.Send("Main", "PVPButton");
		Assert.Equal(GameState.Main, StateBase.gameState);
		Assert.Equal(string.Format(TextLanguage.GetText("MsgPlayerLevelShort"), 10), MessageBox.instance._yesNoPopup._message.text);
		TestGame.Send("_yesNoPopup", "IdentifyButton");

		TestGame.RaiseLevelTo(10);
		TestGame.Send("Main", "PVPButton");
		EngineHost.Run(1);
		CloseMessage();
		int gold = MoneySystem.instance.GetMoney(MoneyKind.Gold);

		// This spends all remaining fuel, so the next start is refused for fuel.
		FuelSystem.instance.ConsumePlayCount(FuelSystem.instance.fuelCount);
		TestGame.Send("PVP", "PVPStart");
		Assert.Equal(TextLanguage.GetText("PlayCountErrorMessage"), MessageBox.instance._yesNoPopup._message.text);
		// A refused start charges no gold.
		Assert.Equal(gold, MoneySystem.instance.GetMoney(MoneyKind.Gold));
		TestGame.Send("_yesNoPopup", "IdentifyButton");

		FuelSystem.instance.AddPlayCount(1);
		// This leaves exactly 49 gold: gold minus (gold - 49).
		MoneySystem.instance.ConsumeMoney(MoneyKind.Gold, gold - 49);
		TestGame.Send("PVP", "PVPStart");
		Assert.Equal(TextLanguage.GetText("GoldErrorMessage"), MessageBox.instance._yesNoPopup._message.text);
		Assert.Equal(49, MoneySystem.instance.GetMoney(MoneyKind.Gold));
		TestGame.Send("_yesNoPopup", "IdentifyButton");
		Assert.Equal(GameState.PVP, StateBase.gameState);

		// Exactly 50 gold is enough.
		MoneySystem.instance.AddMoney(MoneyKind.Gold, 1);
		TestGame.Send("PVP", "PVPStart");
		// The start takes all 50 gold, leaving 0, and picks the PVP mission 127.
		Assert.Equal(0, MoneySystem.instance.GetMoney(MoneyKind.Gold));
		Assert.Equal("127", ScenarioManager.instance.currentMissionID);
	}

	[Fact]
	public void TheLeagueFollowsThePlayerLevelInItsTiers()
	{
		TestGame.StartAtMain();
		LeagueSystem league = LeagueSystem.instance;
		Assert.Equal(LeagueKind.Trainee, league.GetLeaguekind(PlayerLevelExpData.instance.level));

		// These are the first levels of each tier, in LeagueKind order from Trainee. For example,
		// at i = 1, level 11 is Trainee + 1 and level 10 is still Trainee.
		int[] firstLevels = { 1, 11, 16, 20, 26, 31, 36, 41, 46, 48, 50, 52, 54 };
		for (int i = 0; i < firstLevels.Length; i++)
		{
			LeagueKind tier = LeagueKind.Trainee + i;
			Assert.Equal(tier, league.GetLeaguekind(firstLevels[i]));
			if (i > 0)
				Assert.Equal(tier - 1, league.GetLeaguekind(firstLevels[i] - 1));
		}
		// A level past every listed start, such as 99, gives Governor.
		Assert.Equal(LeagueKind.Governor, league.GetLeaguekind(99));

		// A league's opponents are drawn from its own level band: Airman's reaches 20.
		league.Init(16);
		// Fifty draws make it likely that a value outside the band from 16 to 20 would show up.
		for (int i = 0; i < 50; i++)
			Assert.InRange(league.GetCurrentLeagueRandomLevel(), 16, 20);
	}
}
