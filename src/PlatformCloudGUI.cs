/*
 * Popup for the platform's social account that shows and toggles login state, saves to and loads
 * from cloud storage, and opens achievements and leaderboards. ShowPlatformCloudGUI pushes it on
 * PopupManager, and Close pops it and destroys it. A successful cloud load replaces Profile's data
 * from JSON, then InitGameData restores each game system from that profile over several frames and
 * ends by spawning the player plane. The loading box is shown around login and load and hidden in
 * their callbacks.
 */
using UnityEngine;
using Brasavel;
using System.Collections;
using System.Collections.Generic;


public class PlatformCloudGUI : MonoBehaviour, IPopup
{
	private EventCall closeCallback;
	public UILabel _title;

	[Header("Login/Out")]
	public UISprite _logInOutIcon;
	public UILabel _logInOutLabel;

	public IPopup getInstance()
	{
		return this;
	}
	
	public void ShowPlatformCloudGUI(EventCall close)
	{
		PopupManager.getInstance.Push(this);

		// A null close argument keeps any callback stored earlier.
		if(close != null) closeCallback = close;
		_logInOutIcon.spriteName = "GoogleGameIcon";
		_title.text = "Google Play";
		// When signed in the button offers logout, otherwise login.
		if(Social.Active.localUser.authenticated)
		{
			_logInOutLabel.text = TextLanguage.GetText("Logout");
		}
		else
		{
			_logInOutLabel.text = TextLanguage.GetText("Login");
		}
	}
	
	public void LogInOutButton()
	{
		if(Social.Active.localUser.authenticated)
		{
			GamecenterMgr.Instance.LogOut();
			
			_logInOutLabel.text = TextLanguage.GetText("Login");
			
		}
		else
		{
			// The loading box stays up until LoginCallback hides it.
			MessageBox.instance.PlayLoadingBox(true);
			
			GamecenterMgr.Instance.loginCallback = new EventBoolResult(LoginCallback);
			GamecenterMgr.Instance.Login();
		}
		
		
	}
	
	void DeleteData()
	{
		// The old profile count bounds the loop: each ProfileN key set, with N from 0 to count
		// minus one, is blanked, and the count is set to 0.
		int profileCount = PlayerPrefs.GetInt("ProfileCount");
		
		PlayerPrefsElite.SetInt("ProfileCount", 0, 0);
		
		for (int i = 0; i < profileCount; i++)
		{
			string key = "Profile" + i;

			
			
			PlayerPrefsElite.SetString(key + "NickName", string.Empty, 0);
			
			PlayerPrefsElite.SetString(key + "LocalUID", string.Empty, 0);

			PlayerPrefsElite.SetString(key + "Exp", string.Empty, 0);

			PlayerPrefsElite.SetInt(key + "FuelCount", 0, 0);

			PlayerPrefsElite.SetInt(key + "CrtGearID", 0, 0);

			PlayerPrefsElite.SetString(key + "PlaneList", string.Empty, 0);

			PlayerPrefsElite.SetString(key + "SceanrioData", string.Empty, 0);

			PlayerPrefsElite.SetString(key + "ItemList", string.Empty, 0);

			PlayerPrefsElite.SetString(key + "Money", string.Empty, 0);
			
			PlayerPrefsElite.SetString(key + "Shop", string.Empty, 0);
			
			PlayerPrefsElite.SetString(key + "Gamble", string.Empty, 0);

		}
	}
	
	
	private void LoginCallback(bool success)
	{

		MessageBox.instance.PlayLoadingBox(false);
		// A failure shows a network error but still falls through to refresh the label from the
		// actual authentication state.
		if(success == false)
		{
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"),Color.white,null,0f,40);
			
		}
		
		if( Social.Active.localUser.authenticated )
		{

			_logInOutLabel.text = "Logout";
		}
		else
		{
			_logInOutLabel.text = "Login";
		}
	}
	
		
		
	public void SaveButton()
	{
		CloudSaveMgr.Instance.Save();
	}
	
	public void LoadButton()
	{
		// Loading is skipped entirely when no user is signed in.
		if(Social.Active.localUser.authenticated)
		{
			MessageBox.instance.PlayLoadingBox(true);
			CloudSaveMgr.Instance.loadingSuccessCallback = new EventResultStringValue(LoadSuccess);
			CloudSaveMgr.Instance.loadingFailedCallback = new EventResultStringValue(LoadFail);
			CloudSaveMgr.Instance.Load();
		}
		
	}
	
	public void AchiveButton()
	{
		GamecenterMgr.Instance.ShowAchievement();
	
	}
	
	private void LoadSuccess(string data)
	{
		
		MessageBox.instance.PlayLoadingBox(false);
		
		// Null or empty data hides the loading box and leaves all game data unchanged.
		if(data == null || data == string.Empty)
		{
			return;
		}
		
		
		Profile.instance.SetAllDataJson(MsJson.Deserialize(data) as Dictionary<string, object>);

		StartCoroutine(InitGameData());		
		
		
	}
	
	IEnumerator InitGameData()
	{
		
		// Each system is restored from the profile filled by SetAllDataJson, with a frame yielded
		// between groups to spread the work over several frames.
		MessageBox.instance.PlayLoadingBox(true);

		Profile profile = Profile.instance;
		
		
		PlaneInventory.instance.InitLocalAndCloudData(MsJson.Deserialize(Profile.instance.planeList) as Dictionary<string, object>, profile.currentPlaneUID, MsJson.Deserialize(Profile.instance.collectionGearList) as List<object>);
		
        yield return null;
		
		
		FuelSystem.instance.InitLocalAndCloudData();

        yield return null;

		
		ItemManager.instance.InitLocalAndCloudData(MsJson.Deserialize(profile.ItemList) as Dictionary<string, object>);

        yield return null;
        
        PlayerLevelExpData.instance.InitPlayerExpLocalAndCloudData(profile.experience);

        yield return null;

		
		MoneySystem.instance.InitLocalAndCloudData(MsJson.Deserialize(profile.GetMoneys) as Dictionary<string, object>);

		ShopSystem.instance.InitLocalAndCloudData(MsJson.Deserialize(profile.ShopData) as Dictionary<string, object>);
		
		GambleSystem.instance.InitLocalAndCloudData(MsJson.Deserialize(profile.GambleData) as Dictionary<string,object>);

		
		yield return null;
		
		ScenarioManager.instance.InitScenarioPlayerLocalAndCloudData((Dictionary<string, object>)MsJson.Deserialize(profile.ScenarioDatas));

        yield return null;

		
		
		TextLanguage.SetPlayerName(profile.currentNickname);		
		PlayFighterManager.instance.Init();

        yield return null;

		MessageBox.instance.PlayLoadingBox(false);
		
        SetPlayerGearModel();
	}
	
	private void SetPlayerGearModel()
	{
		PlaneInventory inventory = PlaneInventory.instance;
		
		// No plane is spawned when the restored inventory is empty; otherwise the current plane is
		// created at the origin.
		if(inventory.planes.Count > 0)
		{
			PlayFighterManager.instance.player = PlaneManager.instance.CreatePlayerPlane(inventory.currentPlaneInfo,Vector3.zero,true);
		}
	}
	
	
	private void LoadFail(string reason)
	{
		
		MessageBox.instance.PlayLoadingBox(false);
		MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"),Color.white,null,0f,40);
	}
	
	public void ShowLeaderboard()
	{
		GamecenterMgr.Instance.ShowLeaderboard();
	}
	
	public void Close()
	{
		PopupManager.getInstance.Pop();

		// If a ScenarioStageGUI lies directly under this popup it is popped too, before the close
		// callback runs.
		if(PopupManager.getInstance.GetTop()is ScenarioStageGUI)
		{
			PopupManager.getInstance.Pop();
		}
		if (closeCallback != null) {

			closeCallback ();

		}
		Destroy(this.gameObject);
	}
}
