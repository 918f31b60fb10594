/*
 * Handles account sign-in at app start for guest and Facebook accounts, then loads the player's
 * data into every game subsystem. Each step registers its continuation in an EventFunction slot
 * before sending the matching JSONNetworkSystem or FacebookSystem request, so the flow is a chain
 * of callbacks: account creation or lookup, then AccountGetDataToPlay, DataGetAll, the
 * SystemLoadInit coroutine and finally GameStart. _selectAccountType and _createAccountName carry
 * the chosen path between these callbacks. The outcome is reported through accountReslut: true
 * once loading finishes, false on the failure branches that call it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DuelX;

public class AppStartAccountSystem : MonoBehaviour
{
    static private AppStartAccountSystem  _instance;
    private string              _createAccountName = string.Empty;
    private AccountType         _selectAccountType;
    /// <summary>
    /// Subscriber that receives the overall sign-in outcome.
    /// </summary>
    public EventBoolResult accountReslut;
    
    //------------------------------------------------------------------------------------------------------
    // property
    //------------------------------------------------------------------------------------------------------
    public AccountType selectAccountType
    {
        get 
        {
            return _selectAccountType;
        }
    }

    static public AppStartAccountSystem instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("AppStartAccountSystem").AddComponent<AppStartAccountSystem>();
            }

            return _instance;
        }
    }

    //------------------------------------------------------------------------------------------------------
    // public
    //------------------------------------------------------------------------------------------------------
    public void GuestButton()
    {
        _selectAccountType = AccountType.GUEST;
        // Builds a name from the UTC two-digit year, month, day and second, each unpadded,
        // followed by three random digits. Random.Range with int bounds excludes the upper bound,
        // so each digit is 0 to 8. The account is then created through the same path as a typed
        // nickname.
        var guestName = "Guest" + (DateTime.UtcNow.Year % 100) + DateTime.UtcNow.Month + DateTime.UtcNow.Day + DateTime.UtcNow.Second +
            string.Format("{0}{1}{2}", UnityEngine.Random.Range(0, 9), UnityEngine.Random.Range(0, 9), UnityEngine.Random.Range(0, 9));
        EditedNickName(guestName);
    }
    
    public void FacebookButton()
    {
        Debug.Log("FacebookButton");
        _selectAccountType = AccountType.FACEBOOK;
        // The continuation is registered before Init so the init callback has a target when it
        // fires.
        EventFunction.FacebookInitFinish = FacebookButtonInitFinish;
        FacebookSystem.facebook.Init();
    }
    
    public void FacebookButtonInitFinish(bool isLogin)
    {
        // If a Facebook session already exists, it is logged out first and FacebookLogoffToLogin
        // is registered as the next step, so the user goes through a fresh login.
        if(isLogin)
        {
            EventFunction.FacebookLoginSuccess = FacebookLogoffToLogin;
            FacebookSystem.facebook.Logout();
        }
        else
        {
            EventFunction.FacebookLoginSuccess = FacebookLoginSuccess;
            FacebookSystem.facebook.Login();        
        }
    }

    /// <summary>
    /// Reached through the login-success slot after the logout request. It re-points that slot to
    /// FacebookLoginSuccess, then logs out and logs in again, so the real login result arrives at
    /// FacebookLoginSuccess.
    /// </summary>
    void FacebookLogoffToLogin(bool isLogin)
    {
        EventFunction.FacebookLoginSuccess = FacebookLoginSuccess;
        FacebookSystem.facebook.Logout();   
        FacebookSystem.facebook.Login();    
    }
    
    void FacebookLoginSuccess(bool success)
    {
        if(success)
        {
            // After a successful login, asks the server which game account, if any, is tied to
            // this Facebook id.
            ServerCheckFacebookID();
        }
        else
        {
            if(accountReslut != null)
                accountReslut(false);
        }
    }
    
    /// <summary>
    /// Resumes a saved profile. An empty gameID returns right after resetting the pending name and
    /// account type. Guests fetch their account data directly, Facebook profiles re-run init and
    /// login, and TORRILIA does nothing.
    /// </summary>
    public void ProfileSelectLogin(string gameID, AccountType accountType)
    {
        _createAccountName = string.Empty;
        _selectAccountType = accountType;

        if(gameID == string.Empty)
            return;

        switch(accountType)
        {
            case AccountType.GUEST:
                EventFunction.AccountGetData = AccountGetDataToPlay;
                JSONNetworkSystem.Instance.AccountGetData(gameID);
                break;
            case AccountType.FACEBOOK:
                EventFunction.FacebookLoginSuccess = FacebookLoginSuccess;
                EventFunction.FacebookInitFinish = FacebookInitFinish;
                FacebookSystem.facebook.Init();
            break;
            case AccountType.TORRILIA:
                break;
        }        
    }
    
    void FacebookInitFinish(bool isLogin)
    {
        if(isLogin)
        {
        }
        else
        {
            
            // Not logged in: start a login, whose result goes to the FacebookLoginSuccess slot set
            // in ProfileSelectLogin.
            FacebookSystem.facebook.Login();    
        }
    }
    
    public bool EditedNickName(string nickName)
    {
        // The name is trimmed first, so a name of only spaces counts as empty and returns false
        // without sending a request. A return of true means the create request was sent, not that
        // it succeeded.
        nickName = nickName.Trim();
        if(nickName != string.Empty)
        {
            EventFunction.AccountCreate = AcccountCreateResult;
            JSONNetworkSystem.Instance.AccountCreate(nickName, Application.systemLanguage.ToString());
            _createAccountName = nickName;
            return true;
        }
        else
        {
            return false;
        }

    }
    
    /// <summary>
    /// A null reply is treated as no network. A local profile is created with a guest-style name
    /// and a "NotNetwork" id numbered by the current profile count, and loading continues from
    /// local data.
    /// </summary>
    public void AcccountCreateResult(Dictionary<string, object> json)
    {
        if(json == null)
        {
            var guestName = "Guest" + (DateTime.UtcNow.Year % 100) + DateTime.UtcNow.Month + DateTime.UtcNow.Day + DateTime.UtcNow.Second +
                string.Format("{0}{1}{2}", UnityEngine.Random.Range(0, 9), UnityEngine.Random.Range(0, 9), UnityEngine.Random.Range(0, 9));
            Brasavel.Profile.instance.CreateProfile(guestName, "NotNetwork" + Brasavel.Profile.GetProfileCount(), _selectAccountType);
            StartCoroutine(SystemLoadInit(null));     
        }
        else
        {
            if((bool)json["RET"] == false)
            {
                // RCODE is unboxed as long. -127 gets the bad-nickname message; any other code
                // gets the generic failure message with the code appended.
                if((long)json["RCODE"] == -127)
                {
                    MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNicknameBad"), Color.white, null);       
                }
                else
                {
                    MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgServerGetDataFail") + "\n" + json["RCODE"].ToString(), Color.white, null);    
                }

                if(accountReslut != null)
                    accountReslut(false);
            }
            else
            {
                // On success, the touch-control preference is reset to 0 and options are reloaded
                // before the new account id is used. Guests then fetch its data; Facebook accounts
                // first link their Facebook id to it.
                PlayerPrefsElite.SetInt("TouchControl" , 0); 
                Option.Init();
                
                if(_selectAccountType == AccountType.GUEST)
                {
                    EventFunction.AccountGetData = AccountGetDataToPlay;
                    JSONNetworkSystem.Instance.AccountGetData((string)json["GAMEID"]);
                }
                else if(_selectAccountType == AccountType.FACEBOOK)
                {
                    EventFunction.AccountLink = AccountLinkResult;
                    JSONNetworkSystem.Instance.AccountLink(AccountType.FACEBOOK, FacebookSystem.facebook.profile.id, (string)json["GAMEID"]);
                }                
            }
        }           
    }
    
    /// <summary>
    /// Continues a Facebook link request. A null reply, RET false or a negative RCODE each show a
    /// message and report false. An RCODE of 0 or more goes on to fetch the linked account's data.
    /// </summary>
    void AccountLinkResult(Dictionary<string, object> json)
    {
        if(json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null);
            if(accountReslut != null)
                accountReslut(false);
        }   
        else
        {
            if((bool)json["RET"] == false)
            {
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgServerGetDataFail") + "\n" + json["RCODE"].ToString(), Color.white, null);
                if(accountReslut != null)
                    accountReslut(false);
            }
            else     
            {
                if((int)(long)json["RCODE"] >= 0)
                {
                    EventFunction.AccountGetData = AccountGetDataToPlay;
                    JSONNetworkSystem.Instance.AccountGetData((string)json["GAMEID"]);
                }
                else
                {
                    MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgSNSInterlockFail"), Color.white, null);
                    if(accountReslut != null)
                        accountReslut(false);
                }
            }
        }       
    }
    
    void ServerCheckFacebookID()
    {
        EventFunction.AccountGetLocalID = ResultServerCheckFacebookID;
        JSONNetworkSystem.Instance.AccountGetLocalID(FacebookSystem.facebook.profile.id);
    }

    void ResultServerCheckFacebookID(Dictionary<string, object> json)
    {
        if(json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null);
            // The Facebook session is dropped on a network error so the next attempt starts logged
            // out.
            if(Facebook.Unity.FB.IsLoggedIn) FacebookSystem.facebook.Logout();
            
            if(accountReslut != null)
                accountReslut(false);
        }
        else
        {
            if((bool)json["RET"] == false)
            {
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgServerGetDataFail")  + "\n" + json["RCODE"].ToString(), Color.white, null);
                
				// Only RCODE -102 logs out and reports false. Other failure codes show the message
				// without calling accountReslut.
				if((long)json["RCODE"]==-102)
				{
	                if(Facebook.Unity.FB.IsLoggedIn) FacebookSystem.facebook.Logout();
	                if(accountReslut != null)
	                    accountReslut(false);
				}
            }
            else
            {
                // An empty GAMEID means no game account is tied to this Facebook id. From the
                // Option screen, the id is linked to the current local profile; anywhere else, a
                // new account is created with the Facebook first name as its nickname.
                if(json["GAMEID"].ToString() == string.Empty)
                {
                    if(StateBase.gameState == GameState.Option)
                    {
                        EventFunction.AccountLink = AccountLinkResult;
                        JSONNetworkSystem.Instance.AccountLink(AccountType.FACEBOOK, FacebookSystem.facebook.profile.id, Brasavel.Profile.instance.localID);
                    }
                    else
                    {
                        _selectAccountType = AccountType.FACEBOOK;
                        EditedNickName(FacebookSystem.facebook.profile.firstName);
                    }
                }
                else
                {
                    EventFunction.AccountGetData = AccountGetDataToPlay;
                    JSONNetworkSystem.Instance.AccountGetData((string)json["GAMEID"]);
                }
            }
        }
    }
    
    /// <summary>
    /// Receives the account's data. A null reply or RET false falls back to loading from the local
    /// profile through SystemLoadInit(null).
    /// </summary>
    void AccountGetDataToPlay(Dictionary<string, object> json)
    {
        if(json == null)
        {
            StartCoroutine(SystemLoadInit(null));            
            return;
        }
        
        if((bool)json["RET"] == false)
        {
            StartCoroutine(SystemLoadInit(null));            
            return;
        }
        else
        {
            // A blocked account shows the block UI with its game id and reports false, skipping
            // all loading.
            if((bool)json["BLK"])
            {
                string blockCmt = (string)json["BLKCMT"];
                MessageBox.instance.BlockUI(TextLanguage.GetText("MsgBlockID"), (string)json["GAMEID"], null);
                accountReslut(false);
                return;
            }
            
            Brasavel.Profile profile = Brasavel.Profile.instance;            
            // -1 means no stored profile has this game id. Otherwise the matching profile becomes
            // current, and its nickname and Facebook fields are refreshed from the reply or from
            // the Facebook profile.
            int profileIndex = profile.ProfilesCheckLocalUIDToIndex((string)json["GAMEID"]);
            
            if(profileIndex == -1)
            {
                // 없으면.
                profile.CreateProfile((string)json["NAME"], (string)json["GAMEID"], _selectAccountType);
            }
            else
            {
                // 있으면.
                profile.currentProfileName = "Profile" + profileIndex;
                profile.accountType = _selectAccountType;

                if(_selectAccountType == AccountType.FACEBOOK)
                {
                    profile.currentNickname = FacebookSystem.facebook.profile.firstName;
                    profile.facebookID = FacebookSystem.facebook.profile.id;
                    profile.lastFacebookLoginID = FacebookSystem.facebook.profile.id;
                }
                else
                {
                    profile.currentNickname = (string)json["NAME"];
                    profile.facebookID = string.Empty;
                }
            }
            
            // From the Option screen, the ranking entry's nickname, Facebook id and top-rank count
            // are updated first, and GuestSNSLinkToUpdateAddInfo then requests the full data.
            // Anywhere else, the full data is requested directly.
            if(StateBase.gameState == GameState.Option)
            {
                JSONNetworkSystem.Instance.RankingUpdateAddInfo(json["GAMEID"].ToString(),
                    new Dictionary<string, object>() {{"NickName", Brasavel.Profile.instance.currentNickname},
                        {"FBUID", Brasavel.Profile.instance.facebookID},
                        {"STRKCount", RankingSystem.instance.topRankCount.ToString()}},
                        GuestSNSLinkToUpdateAddInfo);
            }
            else 
            {
                EventFunction.DataGetAll = ResultDataGetAll;
                JSONNetworkSystem.Instance.DataGetAll(json["GAMEID"].ToString());
            }
        }
    }

    /// <summary>
    /// A failure here only shows a message. No accountReslut call is made, so the flow stops at
    /// this point.
    /// </summary>
    void GuestSNSLinkToUpdateAddInfo(Dictionary<string, object> json)
    {
        if(json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null);
            return;
        }

        if((bool)json["RET"] == false)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgServerGetDataFail")  + "\n" + json["RCODE"].ToString(), Color.white, null);
        }
        else
        {
            EventFunction.DataGetAll = ResultDataGetAll;
            JSONNetworkSystem.Instance.DataGetAll(json["GAMEID"].ToString());
        }
    }

    /// <summary>
    /// A failed reply still continues, using local profile data instead of server data.
    /// </summary>
    void ResultDataGetAll(Dictionary<string, object> json)
    {
       if(json == null)
       {
            StartCoroutine(SystemLoadInit(null));            
            return;
       }
        
       if((bool)json["RET"] == false)
       {
            StartCoroutine(SystemLoadInit(null));            
            return;
       }
        
       StartCoroutine(SystemLoadInit(json));
    }
    
    /// <summary>
    /// Loads every subsystem from server data when json is given, otherwise from the JSON strings
    /// stored in the local profile. It yields a frame between groups so the work is spread over
    /// several frames.
    /// </summary>
    IEnumerator SystemLoadInit(Dictionary<string, object> json)
    {
        var profile = Brasavel.Profile.instance;

        bool serverDataLoad = (json != null);

        string localID = profile.localID;
        
        Dictionary<string, object> publicData = null;
        Dictionary<string, object> prData = null;

        if(serverDataLoad)
        {
            // STIME is read before the dictionary is cleared below, since the reply is rebuilt in
            // place.
            string lastLogoutTime = json["STIME"].ToString();

            // AppData and PRADATA are pulled out, then the dictionary is rebuilt so subsystems see
            // AppData under "Public", each PRADATA entry at the top level, plus STIME and GAMEID.
            Facebook.Unity.Utilities.TryGetValue(json, "AppData", out publicData);
            Facebook.Unity.Utilities.TryGetValue(json, "PRADATA", out prData);
            // clear json data
            json.Clear();

            if(publicData != null)
                json.Add("Public", publicData);

            if(prData != null)
            {
                foreach(var pr in prData)
                {
                    json.Add(pr.Key, pr.Value);
                }
            }
            
            //lastLogoutTime
            json.Add("STIME", lastLogoutTime);
            // GAMEID comes from the local profile's id, not from the reply.
            json.Add("GAMEID", localID);

            yield return null;
        }
            
        // PlaneInventory is loaded here, ahead of PlayFighterManager.Init and of GameStart, which
        // later reads its planes.
        if(serverDataLoad)
            PlaneInventory.instance.Init(json);
        else
            PlaneInventory.instance.InitLocalAndCloudData(Brasavel.MsJson.Deserialize(Brasavel.Profile.instance.planeList) as Dictionary<string, object>, profile.currentPlaneUID, Brasavel.MsJson.Deserialize(Brasavel.Profile.instance.collectionGearList) as List<object>);
        

        yield return null;
        
        if(serverDataLoad)
            FuelSystem.instance.Init(json);
        else
            FuelSystem.instance.InitLocalAndCloudData();

        yield return null;

        if(serverDataLoad)
            ItemManager.instance.Init(json);
        else
            ItemManager.instance.InitLocalAndCloudData(Brasavel.MsJson.Deserialize(profile.ItemList) as Dictionary<string, object>);
        
        yield return null;
        
		if(serverDataLoad)
			PlayerLevelExpData.instance.InitPlayerExp(json);
		else
			PlayerLevelExpData.instance.InitPlayerExpLocalAndCloudData(profile.experience);
		
        yield return null;
        
        if(serverDataLoad)
            MoneySystem.instance.Init(json);
        else
            MoneySystem.instance.InitLocalAndCloudData(Brasavel.MsJson.Deserialize(Brasavel.Profile.instance.GetMoneys) as Dictionary<string, object>);

        if(serverDataLoad)
            ShopSystem.instance.Init(json);
        else
            ShopSystem.instance.InitLocalAndCloudData(Brasavel.MsJson.Deserialize(Brasavel.Profile.instance.ShopData) as Dictionary<string, object>);

        if(serverDataLoad)
            GambleSystem.instance.Init(json);
        else
            GambleSystem.instance.InitLocalAndCloudData(Brasavel.MsJson.Deserialize(Brasavel.Profile.instance.GambleData) as Dictionary<string, object>);
        
        yield return null;
        
        if(serverDataLoad)
            ScenarioManager.instance.InitScenarioPlayerData(json);
        else
            ScenarioManager.instance.InitScenarioPlayerLocalAndCloudData((Dictionary<string, object>)Brasavel.MsJson.Deserialize(profile.ScenarioDatas));
        
        yield return null;

        // Ranking, fuel sending, messages and invites have no local fallback and load only from
        // server data.
        if (serverDataLoad)
            RankingSystem.instance.Init(json);

        yield return null;

        if (serverDataLoad)
        {
            FuelSendManager.instance.Init(json);

            yield return null;

            MessageSystem.instance.Init(json);

            yield return null;

            InviteManager.instance.Init(json);

            yield return null;
        }

        if(_selectAccountType != AccountType.GUEST)
        {
            profile.accountType = AccountType.GUEST;
        }

        TextLanguage.SetPlayerName(profile.currentNickname);

        // After a server load, the nickname is written to the server when AppData was missing or
        // had no NickName key.
        if(serverDataLoad)
        {
            if(publicData != null)
            {
                if(!publicData.ContainsKey("NickName"))
                {
                    JSONNetworkSystem.Instance.DataSet("NickName", profile.currentNickname, profile.localID);
                }
            }
            else
            {
                JSONNetworkSystem.Instance.DataSet("NickName", profile.currentNickname, profile.localID);
            }
        }
                
        PlayFighterManager.instance.Init();
        
        yield return null;

        InAppPurchaseSystem.instance.Init();

        yield return null;

		// Waits until no MessageBox loading indicator is active before starting daily missions and
		// the game.
		while(MessageBox.instance.loadingCount > 0)
		{
			yield return null;
		}

		yield return null;    

		DailyMissionSystem.instance.Init();
		StartCoroutine( GameStart(true) );
    }
    
    void LoadFinish()
    {
        StartCoroutine( GameStart(true) );
    }

    /// <summary>
    /// Waits for loading to settle, then saves the current profile. With result false it shows a
    /// failure message and reports false. Otherwise it creates the player plane from the current
    /// plane if the inventory holds any, and reports true.
    /// </summary>
    IEnumerator GameStart(bool result)
    {
        while(MessageBox.instance.loadingCount > 0)
        {
            yield return null;
        }
        
        Brasavel.Profile.instance.SetPlatformSaveCurrentProfile();
        
        if(result == false)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgServerGetDataFail"), Color.white, null);
            accountReslut(false);
            yield return null;
        }
        else
        {
            PlaneInventory planeInventory = PlaneInventory.instance;
            if(planeInventory.planes.Count > 0)
            {
                PlayFighterManager.instance.player = PlaneManager.instance.CreatePlayerPlane(planeInventory.currentPlaneInfo, Vector3.zero, true);
            }
            if(accountReslut != null)
                accountReslut(true);
        }
    }

}
