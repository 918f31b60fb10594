/*
 * These tests drive the game's account flows: the logo scene, guest login, offline Facebook login
 * and linking, choosing and deleting saved profiles, and detecting a tampered save. Each test
 * starts a game through TestGame, sends UI messages to named objects and advances time with
 * EngineHost.Run. It then checks static singletons such as Profile.instance, StateBase and
 * MessageBox. Several tests keep the data path returned by a start call and pass it back to Start
 * or Restart, which reopens the same saved data.
 */
using System.Collections.Generic;
using Brasavel;
using DuelX;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class AccountTests
{
	[Fact]
	public void LogoChecksPermissionsThenLoadsTheGameScene()
	{
		TestGame.Start();
		// Half a second in, the logo is still up and no GameManager exists yet. After one more
		// second the game scene has replaced it, and the language table is loaded.
		EngineHost.Run(0.5f);
		Assert.True(Object.FindObjectOfType<Logo>());
		Assert.False(Object.FindObjectOfType<GameManager>());

		EngineHost.Run(1);

		Assert.False(Object.FindObjectOfType<Logo>());
		Assert.True(Object.FindObjectOfType<GameManager>());
		Assert.Equal("Log In", TextLanguage.GetText("Login"));
	}

	[Fact]
	public void AProfileChangedBehindPlayerPrefsEliteShowsTheHackedMessageAndQuits()
	{
		string dataPath = TestGame.StartAsGuest();
		// This writes the current profile's experience key, such as "Profile0Exp", directly
		// through PlayerPrefs and not through PlayerPrefsElite. The next start with the same data
		// must then treat the profile as hacked.
		PlayerPrefs.SetString(Profile.instance.currentProfileName + "Exp", "99999");

		TestGame.Start(dataPath);
		EngineHost.Run(2);

		Assert.True(MessageBox.instance._messageBox.activeSelf);
		Assert.Equal(TextLanguage.GetText("MsgHackedGame"), MessageBox.instance._messageLabel.text);
		// The quit is delayed: after the message has been shown for two seconds no quit is
		// requested yet, but three seconds later it is.
		Assert.False(EngineHost.QuitRequested);
		EngineHost.Run(3);
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void GuestButtonMakesTheFirstProfileAndGoesToMain()
	{
		TestGame.StartAsGuest();

		Assert.Equal(GameState.Main, StateBase.gameState);
		Profile profile = Profile.instance;
		Assert.Equal(1, Profile.GetProfileCount());
		Assert.Equal("Profile0", profile.currentProfileName);
		Assert.Equal(AccountType.GUEST, profile.accountType);
		Assert.StartsWith("Guest", profile.currentNickname);
		Assert.Equal("NotNetwork0", profile.localID);
		Assert.Equal(0.0, profile.experience);
		Assert.True(profile.GetPlatformSaveCurrentProfile());
		// Assert.Single fails unless exactly one plane is owned, and the starter plane is kind 3.
		PlaneInfo plane = Assert.Single(PlaneInventory.instance.planes).Value;
		Assert.Equal(3, plane.planeKind);
		Assert.Equal(10, FuelSystem.instance.fuelCount);
		Assert.Equal(0, MoneySystem.instance.GetMoney(MoneyKind.Gold));
		Assert.Equal(0, MoneySystem.instance.GetMoney(MoneyKind.Jewel));
		Assert.Equal(1, PlayerLevelExpData.instance.level);
		Main main = (Main)StateBase.currentState;
		Assert.Equal(TextLanguage.GetText("PLAY"), main._play.text);
		Assert.Equal(TextLanguage.GetText("DailyMs"), main._dailyMsLabel.text);
	}

	[Fact]
	public void FacebookLoginOfflineShowsTheNetworkErrorAndTheAccountScreenAgain()
	{
		TestGame.StartToAccountView();
		TestGame.Send("AccountView", "FacebookButton");
		EngineHost.Run(2);

		Assert.Equal(GameState.Account, StateBase.gameState);
		Assert.Equal(TextLanguage.GetText("MsgNetworkError"), MessageBox.instance._messageLabel.text);
		Assert.False(FB.IsLoggedIn);
		// The failed login creates no profile, so the account screen stays on the other-account
		// login.
		Assert.Equal(0, Profile.GetProfileCount());
		Assert.True(AccountView()._otherAccountLoginGUI.activeSelf);
	}

	[Fact]
	public void FacebookLinkFromOptionOfflineLeavesTheGuestAsItWas()
	{
		TestGame.StartPastFirstTutorial();
		TestGame.Send("StateMainGUI", "OptionButton");
		TestGame.Send("Option", "FacebookButton");
		EngineHost.Run(2);

		Assert.Equal(GameState.Option, StateBase.gameState);
		Assert.Equal(TextLanguage.GetText("MsgNetworkError"), MessageBox.instance._messageLabel.text);
		Assert.True(((DuelX.Option)StateBase.currentState)._optionGUIObj.activeSelf);
		Assert.False(FB.IsLoggedIn);
		Assert.Equal(AccountType.GUEST, Profile.instance.accountType);
		// The link failed, so no Facebook ID is stored and the account type stays guest.
		Assert.Equal(string.Empty, Profile.instance.facebookID);
	}

	[Fact]
	public void AChosenProfileFromTheListIsTheOneLoggedIn()
	{
		StartWithTwoProfiles();
		// The second guest tap created Profile1, so it is current when the helper returns.
		Assert.Equal("Profile1", Profile.instance.currentProfileName);
		string first = Profile.instance.GetProfileNameToNickname("Profile0");

		TestGame.Send("_accountListGUI", "ListPopup");
		TestGame.Send("AccountCell(Clone)", "ChoiceAccount");
		TestGame.Send("_accountListGUI", "Login");
		EngineHost.Run(3);

		// Logging in from the chosen cell loads Profile0's own nickname and holdings: no gold and
		// only the starter plane, not Profile1's 120 gold.
		Assert.Equal(GameState.Main, StateBase.gameState);
		Assert.Equal("Profile0", Profile.instance.currentProfileName);
		Assert.Equal(first, Profile.instance.currentNickname);
		Assert.Equal(0, MoneySystem.instance.GetMoney(MoneyKind.Gold));
		Assert.Equal(3, Assert.Single(PlaneInventory.instance.planes).Value.planeKind);
	}

	[Fact]
	public void TheOnlyProfileLogsInAtTheTap()
	{
		string dataPath = TestGame.StartAsGuest();
		string nickname = Profile.instance.currentNickname;

		TestGame.Restart(dataPath);

		Assert.Equal(GameState.Main, StateBase.gameState);
		Assert.Equal(nickname, Profile.instance.currentNickname);
	}

	[Fact]
	public void DeletingEveryProfileBringsBackTheAccountScreen()
	{
		StartWithTwoProfiles();

		TestGame.Send("_accountListGUI", "ListPopup");
		TestGame.Send("AccountCell(Clone)", "DeleteAccount");
		// Each delete lowers the count by one. Once it reaches zero, the game returns to the
		// account state with the list hidden.
		Assert.Equal(1, Profile.GetProfileCount());
		TestGame.Send("AccountCell(Clone)", "DeleteAccount");

		Assert.Equal(0, Profile.GetProfileCount());
		Assert.Equal(GameState.Account, StateBase.gameState);
		AccountLoginView view = AccountView();
		Assert.True(view._otherAccountLoginGUI.activeSelf);
		Assert.False(view._accountListGUI.gameObject.activeSelf);
	}

	[Fact]
	public void DeletingAnEarlierProfileKeepsTheLaterOnesDataForTheNextStart()
	{
		string dataPath = StartWithTwoProfiles();
		string second = Profile.instance.currentNickname;
		// The plane the second chose, as the hangar keeps it.
		Profile.instance.currentPlaneUID = 5;

		TestGame.Send("_accountListGUI", "ListPopup");
		TestGame.Send("AccountCell(Clone)", "DeleteAccount");
		Assert.Equal(5, Profile.instance.currentPlaneUID);
		// The vacated slot keeps no lucky shop or collection for the next new profile.
		Assert.Equal(string.Empty, PlayerPrefs.GetString("Profile1Gamble") + PlayerPrefs.GetString("Profile1cltGaIds"));
		// After the restart, the surviving profile has moved into slot Profile0 and carries the
		// second profile's nickname and the helper's 120 gold.
		TestGame.Restart(dataPath);

		Assert.Equal(GameState.Main, StateBase.gameState);
		Assert.Equal("Profile0", Profile.instance.currentProfileName);
		Assert.Equal(second, Profile.instance.currentNickname);
		Assert.Equal(120, MoneySystem.instance.GetMoney(MoneyKind.Gold));
		Assert.True(Profile.instance.GetPlatformSaveCurrentProfile());
	}

	/// <summary>
	/// Two saved guest profiles, the list shown. Offline a player gets a second profile only by pressing
	/// the guest button again before the first login ends: Profile1, the second, is the one logged in;
	/// it is given 120 gold before the game starts again.
	/// </summary>
	static string StartWithTwoProfiles()
	{
		string dataPath = TestGame.StartToAccountView();
		// Both taps are sent before any time passes, so the first login has not finished when the
		// second profile is made.
		TestGame.Send("AccountView", "GuestButton");
		TestGame.Send("AccountView", "GuestButton");
		EngineHost.Run(3);
		Assert.Equal(GameState.Main, StateBase.gameState);
		Assert.Equal(2, Profile.GetProfileCount());
		MoneySystem.instance.AddMoney(MoneyKind.Gold, 120);
		// Reopening the same data stops at the account view, where the saved profiles show as a
		// list.
		TestGame.StartToAccountView(dataPath);
		Assert.True(AccountView()._accountListGUI.gameObject.activeSelf);
		return dataPath;
	}

	static AccountLoginView AccountView()
	{
		return GameObject.Find("AccountView").GetComponent<AccountLoginView>();
	}
}
