using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;
using System;

namespace Brasavel
{
    public class Profile : MonoBehaviour
    {
        /// <summary>
        /// Creates a new GameObject named "Profile" with this component on first access and returns
        /// that same component afterwards. Awake keeps the object alive across scene loads, so the
        /// cached prefix survives scene changes.
        /// </summary>
        public static Profile instance
        {
            get
            {
                if (_profile == null)
                    _profile = new GameObject("Profile").AddComponent<Profile>();

                return _profile;
            }
        }

        /// <summary>
        /// Backing field of instance; null until the first access.
        /// </summary>
        static Profile _profile;

        /// <summary>
        /// Slot prefix such as "Profile2" that every per-profile property and edit method puts in
        /// front of its field key. The currentProfileName getter reads the stored "CurrentProfile"
        /// value instead, so the two agree only because every place that changes one changes the
        /// other too.
        /// </summary>
        string _currentProfileName;

        void Awake()
        {
            // Without this, loading a new scene would destroy the singleton, and the next instance
            // access would create a fresh component with _currentProfileName unset.
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Waits three seconds of scaled game time and then quits; while Time.timeScale is zero the
        /// wait does not finish.
        /// </summary>
        IEnumerator AppCloseHacked()
        {
            yield return new WaitForSeconds(3.0f);
            Application.Quit();
        }

        /// <summary>
        /// Loads the active prefix from storage and checks every slot from Profile0 up to
        /// ProfileCount minus one. Returns false only when no profile exists; a failed check still
        /// returns true after the message, the quit coroutine and the pause have been started. The
        /// loop does not stop at the first failure, so two failing slots show the message and start
        /// the quit coroutine twice.
        /// </summary>
        public bool Init()
        {
            // Reads "CurrentProfile" through the property getter; an unset key gives an empty
            // string and so an empty prefix.
            _currentProfileName = currentProfileName;

            int count = GetProfileCount();
            if(count > 0)
            {
                for(int i = 0; i < count; ++i)
                {
                    if (!Verify("Profile" + i))
                    {
                        MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgHackedGame"), Color.white, null, 0.0f, 40);
                        StartCoroutine(AppCloseHacked());
                        // 현재 스테이트를 꺼 버림.
                        if (StateBase.currentState != null)
                            StateBase.currentState.Pause();
                    }
                }

                return true;
            }

            return false;
        }

        // json 내용 받아올 때 사용할 데이터들을 Dictionary<string, object> 형식으로 저장
        public string GetAllDataJson()
        {
            // Builds one flat dictionary: "CurrentProfile" and "ProfileCount" at the top, then one
            // key per field and slot, such as "Profile1Money". Fields that are already JSON
            // strings (planes, scenarios, items, money, shop, gamble, collection) go in as string
            // values, so the result nests JSON text inside JSON, and SetAllDataJson writes that
            // text back unchanged with ToString.
            System.Collections.Generic.Dictionary<string, object> jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            jsonDict.Add("CurrentProfile", PlayerPrefs.GetString("CurrentProfile"));

            // Read straight from storage, so a missing key gives 0 and the result then holds only
            // the two top-level entries.
            int profileCount = PlayerPrefs.GetInt("ProfileCount");

            jsonDict.Add("ProfileCount", profileCount);

            // Remembers the active slot so it can be restored at the end, because the loop
            // switches the active slot to read each profile through the normal per-profile
            // properties.
            string currentProfileName = this.currentProfileName;

            for (int profileIndex = 0; profileIndex < profileCount; ++profileIndex)
            {
                string profileSetName = "Profile" + profileIndex.ToString();

                // Goes through the property setter, which writes "CurrentProfile" and updates
                // _currentProfileName, so every getter below reads this slot. Getters with lazy
                // defaults (planeList, ScenarioDatas, ItemList, GetMoneys, ShopData, GambleData,
                // lastGetPlayCountTime) also save those defaults into the slot while it is
                // exported.
                this.currentProfileName = profileSetName;

                jsonDict.Add(profileSetName + "NickName", GetProfileNameToNickname(profileSetName));
                jsonDict.Add(profileSetName + "LocalUID", GetProfileNameToLocalUID(profileSetName));
                jsonDict.Add(profileSetName + "AccountKind", (int)accountType);
                jsonDict.Add(profileSetName + "FBUID", facebookID);
                jsonDict.Add(profileSetName + "CrtGearID", currentPlaneUID);
                jsonDict.Add(profileSetName + "LastPlayCountTime", lastGetPlayCountTime);
                // experience parses the stored text as a double and the value is turned back into
                // text here; an empty or non-numeric Exp makes double.Parse throw, which ends the
                // export.
                jsonDict.Add(profileSetName + "Exp", experience.ToString());
                jsonDict.Add(profileSetName + "FuelCount", FuelCount);
                jsonDict.Add(profileSetName + "PlaneList", planeList);
                jsonDict.Add(profileSetName + "SceanrioData", ScenarioDatas);
                jsonDict.Add(profileSetName + "ItemList", ItemList);
                jsonDict.Add(profileSetName + "Money", GetMoneys);
                jsonDict.Add(profileSetName + "Shop", ShopData);
                jsonDict.Add(profileSetName + "Gamble", GambleData);
                jsonDict.Add(profileSetName + "cltGaIds", collectionGearList);
                // 출석 일차
                jsonDict["WeekAttendance"] = WeekAttendance;
                // The setter call above has already set _currentProfileName to profileSetName, so
                // this key is per slot like the others, e.g. "Profile0CloudSave".
                jsonDict.Add(_currentProfileName + "CloudSave", (GetPlatformSaveCurrentProfile() ? 1 : 0));
            }

            // Restores the active slot, which also rewrites "CurrentProfile" and the cache; if the
            // loop throws, this line is skipped and the last exported slot stays active.
            this.currentProfileName = currentProfileName;

            return MsJson.Serialize(jsonDict);
        }

        /// <summary>
        /// Restores what GetAllDataJson produced, writing each value through PlayerPrefsElite. The
        /// (int)(long) casts expect JSON integers to come back as long; a key missing from json
        /// throws KeyNotFoundException, except for the four guarded fields. Slots above the
        /// imported count are left as they are, and _currentProfileName is not updated, so the
        /// per-profile properties see an imported slot only after Init or the currentProfileName
        /// setter runs.
        /// </summary>
        public void SetAllDataJson(Dictionary<string, object> json)
        {
            PlayerPrefsElite.SetString("CurrentProfile", json["CurrentProfile"].ToString(), 0);

            PlayerPrefsElite.SetInt("ProfileCount", (int)(long)json["ProfileCount"], 0);

            // The loop bound is read back from storage after the write above, not taken from json.
            int profileCount = PlayerPrefs.GetInt("ProfileCount");

            for (int profileIndex = 0; profileIndex < profileCount; ++profileIndex)
            {
                string profileSetName = "Profile" + profileIndex.ToString();

                PlayerPrefsElite.SetString(profileSetName + "NickName", json[profileSetName + "NickName"].ToString(), 0);
                PlayerPrefsElite.SetString(profileSetName + "LocalUID", json[profileSetName + "LocalUID"].ToString(), 0);
                // A save made before these four were exported keeps this device's values.
                if (json.ContainsKey(profileSetName + "AccountKind"))
                {
                    PlayerPrefsElite.SetInt(profileSetName + "AccountKind", (int)(long)json[profileSetName + "AccountKind"], 0);
                    PlayerPrefsElite.SetString(profileSetName + "FBUID", json[profileSetName + "FBUID"].ToString(), 0);
                    PlayerPrefsElite.SetInt(profileSetName + "CrtGearID", (int)(long)json[profileSetName + "CrtGearID"], 0);
                    PlayerPrefsElite.SetString(profileSetName + "LastPlayCountTime", json[profileSetName + "LastPlayCountTime"].ToString(), 0);
                }
                // Exp stays text, the same form experience stores its double in.
                PlayerPrefsElite.SetString(profileSetName + "Exp", json[profileSetName + "Exp"].ToString(), 0);
                PlayerPrefsElite.SetInt(profileSetName + "FuelCount", (int)(long)json[profileSetName + "FuelCount"], 0);
                PlayerPrefsElite.SetString(profileSetName + "PlaneList", json[profileSetName + "PlaneList"].ToString(), 0);
                PlayerPrefsElite.SetString(profileSetName + "SceanrioData", json[profileSetName + "SceanrioData"].ToString(), 0);
                PlayerPrefsElite.SetString(profileSetName + "ItemList", json[profileSetName + "ItemList"].ToString(), 0);
                PlayerPrefsElite.SetString(profileSetName + "Money", json[profileSetName + "Money"].ToString(), 0);
                PlayerPrefsElite.SetString(profileSetName + "Shop", json[profileSetName + "Shop"].ToString(), 0);
                PlayerPrefsElite.SetString(profileSetName + "Gamble", json[profileSetName + "Gamble"].ToString(), 0);
                PlayerPrefsElite.SetString(profileSetName + "cltGaIds", json[profileSetName + "cltGaIds"].ToString(), 0);
                // 출석 일차
                PlayerPrefsElite.SetString("WeekAttendance", json["WeekAttendance"].ToString(), 0);
                // Integer flag exported as 0 or 1 from GetPlatformSaveCurrentProfile.
                PlayerPrefsElite.SetInt(profileSetName + "CloudSave", (int)(long)json[profileSetName + "CloudSave"], 0);
            }
        }

        /// <summary>
        /// Appends a new slot at index ProfileCount and makes it active. Example: with ProfileCount
        /// 2 the new slot is "Profile2" and the count becomes 3. Only identity, fuel, experience
        /// and play-count time are written; plane list, scenarios, items, money, shop and gamble
        /// data are created by their getters on first read. Empty slots that GetEmptyProfileName
        /// finds are not reused here.
        /// </summary>
        public void CreateProfile(string nickName, string localUID, AccountType accountType)
        {
            // Sets the cache directly; the next line writes "CurrentProfile" with the same name,
            // so the pair stays consistent.
            _currentProfileName = "Profile" + GetProfileCount().ToString();

            PlayerPrefsElite.SetString("CurrentProfile", _currentProfileName, 0);
            PlayerPrefsElite.SetInt(_currentProfileName + "AccountKind", (int)accountType, 0);
            PlayerPrefsElite.SetString(_currentProfileName + "NickName", nickName, 0);
            PlayerPrefsElite.SetString(_currentProfileName + "LocalUID", localUID, 0);
            // FBUID and Exp are two of the four keys Verify checks, so both get values here; Exp
            // "0" also lets experience parse it.
            PlayerPrefsElite.SetString(_currentProfileName + "FBUID", string.Empty, 0);
            PlayerPrefsElite.SetString(_currentProfileName + "Exp", "0", 0);
            PlayerPrefsElite.SetInt(_currentProfileName + "FuelCount", 10, 0);
            // UTC in the same pattern lastGetPlayCountTime uses for its own default.
            PlayerPrefsElite.SetString(_currentProfileName + "LastPlayCountTime", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"), 0);

            // Done last: GetProfileCount still returns the old number here, so the slot name
            // chosen above and the new count agree.
            PlayerPrefsElite.SetInt("ProfileCount", GetProfileCount() + 1, 0);
        }

        /// <summary>
        /// Returns false at the first of NickName, LocalUID, FBUID and Exp for which
        /// PlayerPrefsElite.VerifyString fails; the other fields of the slot are not checked.
        /// </summary>
        public bool Verify(string profileKeyName)
        {
            if (!PlayerPrefsElite.VerifyString(profileKeyName + "NickName", 0)) return false;
            if (!PlayerPrefsElite.VerifyString(profileKeyName + "LocalUID", 0)) return false;
            if (!PlayerPrefsElite.VerifyString(profileKeyName + "FBUID", 0)) return false;
            if (!PlayerPrefsElite.VerifyString(profileKeyName + "Exp", 0)) return false;

            return true;
        }

        /// <summary>
        /// Searches slots in index order and returns the first whose LocalUID equals uuid, or an
        /// empty string when none does. An empty uuid matches the first slot whose LocalUID is
        /// empty.
        /// </summary>
        public static string FindProfileName(string uuid)
        {
            for (int i = 0; i < GetProfileCount(); ++i)
            {
                string profileName = "Profile" + i.ToString();
                string localUID = PlayerPrefs.GetString(profileName + "LocalUID");

                if (uuid == localUID)
                    return profileName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the first slot below ProfileCount with an empty LocalUID, otherwise the name one
        /// past the last slot. Example: with ProfileCount 2 and both LocalUIDs set, it returns
        /// "Profile2", the same name CreateProfile would pick.
        /// </summary>
        public static string GetEmptyProfileName()
        {
            for(int i = 0; i < GetProfileCount(); ++i)
            {
                string profileName = "Profile" + i.ToString();
                string localUID = PlayerPrefs.GetString(profileName + "LocalUID");

                if (localUID == string.Empty)
                    return profileName;
            }

            return "Profile" + GetProfileCount();
        }

        /// <summary>
        /// Removes a slot by shifting every later slot down one, then blanking the last slot and
        /// lowering ProfileCount. Example: with three slots and profileIndex 0, Profile1 is copied
        /// into Profile0, Profile2 into Profile1, then Profile2 is blanked and the count becomes 2.
        /// If Profile2 was active it follows its data and becomes Profile1; if the deleted slot was
        /// active, "CurrentProfile" becomes empty.
        /// </summary>
        public void DeleteProfile(int profileIndex)
        {
            // 페이스북 ID를 리셋 시켜 줌
            if (GetProfileNameToAccountType("Profile" + profileIndex.ToString()) == AccountType.FACEBOOK && lastFacebookLoginID == GetProfileNameToFacebookID("Profile" + profileIndex.ToString()))
                lastFacebookLoginID = string.Empty;

            // Uses the property, so "CurrentProfile" and the cache are both cleared, and
            // per-profile reads then use an empty prefix until another slot is made active.
            if (currentProfileName == "Profile" + profileIndex.ToString())
            {
                currentProfileName = string.Empty;
            }

            // 마지막 Profile을 삭제하는 거라면, 다른 Profile을 옮기는 작업 필요없음
            if (profileIndex + 1 < GetProfileCount())
            {
                // Copies from lower to higher index, so each slot is read before it is
                // overwritten.
                for (int i = profileIndex; i < GetProfileCount() - 1; ++i)
                {
                    // GetProfileCount is read again on every iteration, but ProfileCount changes
                    // only after the loop, so the bound stays fixed.
                    string currentPrefixName = "Profile" + i.ToString();
                    string nextPrefixName = "Profile" + (i + 1).ToString();
                    // The current profile's name follows its data down one slot.
                    if (currentProfileName == nextPrefixName)
                        currentProfileName = currentPrefixName;

                    // Values are read with PlayerPrefs and written with PlayerPrefsElite, the same
                    // pairing the getters use. Only the keys listed here move with a slot; a new
                    // per-profile key has to be added here and to the blanking block below to move
                    // with its slot.
                    PlayerPrefsElite.SetInt(currentPrefixName + "AccountKind", PlayerPrefs.GetInt(nextPrefixName + "AccountKind"), 0);
                    PlayerPrefsElite.SetString(currentPrefixName + "NickName", PlayerPrefs.GetString(nextPrefixName + "NickName"), 0);
                    PlayerPrefsElite.SetString(currentPrefixName + "LocalUID", PlayerPrefs.GetString(nextPrefixName + "LocalUID"), 0);
                    PlayerPrefsElite.SetString(currentPrefixName + "FBUID", PlayerPrefs.GetString(nextPrefixName + "FBUID"), 0);
                    PlayerPrefsElite.SetString(currentPrefixName + "Exp", PlayerPrefs.GetString(nextPrefixName + "Exp"), 0);
                    PlayerPrefsElite.SetInt(currentPrefixName + "FuelCount", PlayerPrefs.GetInt(nextPrefixName + "FuelCount"), 0);
                    PlayerPrefsElite.SetString(currentPrefixName + "LastPlayCountTime", PlayerPrefs.GetString(nextPrefixName + "LastPlayCountTime"), 0);
                    PlayerPrefsElite.SetString(currentPrefixName + "PlaneList", PlayerPrefs.GetString(nextPrefixName + "PlaneList"), 0);
                    PlayerPrefsElite.SetInt(currentPrefixName + "CrtGearID", PlayerPrefs.GetInt(nextPrefixName + "CrtGearID"), 0);
                    PlayerPrefsElite.SetString(currentPrefixName + "SceanrioData", PlayerPrefs.GetString(nextPrefixName + "SceanrioData"), 0);
                    PlayerPrefsElite.SetString(currentPrefixName + "ItemList", PlayerPrefs.GetString(nextPrefixName + "ItemList"), 0);
                    PlayerPrefsElite.SetString(currentPrefixName + "Money", PlayerPrefs.GetString(nextPrefixName + "Money"), 0);
                    PlayerPrefsElite.SetString(currentPrefixName + "Shop", PlayerPrefs.GetString(nextPrefixName + "Shop"), 0);
                    PlayerPrefsElite.SetString(currentPrefixName + "Gamble", PlayerPrefs.GetString(nextPrefixName + "Gamble"), 0);
                    PlayerPrefsElite.SetString(currentPrefixName + "cltGaIds", PlayerPrefs.GetString(nextPrefixName + "cltGaIds"), 0);
                    PlayerPrefsElite.SetInt(currentPrefixName + "CloudSave", PlayerPrefs.GetInt(nextPrefixName + "CloudSave"), 0);
                }
            }

            // The last slot now repeats its lower neighbour, or is the deleted slot itself when
            // that was last, so it is blanked with empty strings and zeros rather than removed.
            string deleteName = "Profile" + (GetProfileCount() - 1).ToString();
            PlayerPrefsElite.SetInt(deleteName + "AccountKind", 0, 0);
            PlayerPrefsElite.SetString(deleteName + "NickName", string.Empty, 0);
            PlayerPrefsElite.SetString(deleteName + "LocalUID", string.Empty, 0);
            PlayerPrefsElite.SetString(deleteName + "FBUID", string.Empty, 0);
            PlayerPrefsElite.SetString(deleteName + "Exp", string.Empty, 0);
            PlayerPrefsElite.SetInt(deleteName + "FuelCount", 0, 0);
            PlayerPrefsElite.SetString(deleteName + "LastPlayCountTime", string.Empty, 0);

            PlayerPrefsElite.SetString(deleteName + "SceanrioData", string.Empty, 0);
            PlayerPrefsElite.SetString(deleteName + "ItemList", string.Empty, 0);
            PlayerPrefsElite.SetString(deleteName + "Money", string.Empty, 0);
            PlayerPrefsElite.SetString(deleteName + "Shop", string.Empty, 0);
            PlayerPrefsElite.SetString(deleteName + "Gamble", string.Empty, 0);
            PlayerPrefsElite.SetString(deleteName + "cltGaIds", string.Empty, 0);
            PlayerPrefsElite.SetString(deleteName + "PlaneList", string.Empty, 0);
            PlayerPrefsElite.SetInt(deleteName + "CrtGearID", 0, 0);
            PlayerPrefsElite.SetString(deleteName + "SceanrioData", string.Empty, 0);
            PlayerPrefsElite.SetInt(deleteName + "CloudSave", 0, 0);

            // Lowering the count puts the blanked slot outside every loop that runs up to
            // ProfileCount.
            PlayerPrefsElite.SetInt("ProfileCount", GetProfileCount() - 1, 0);
        }

        /// <summary>
        /// Same search as FindProfileName, but returns the slot index, or -1 when no slot has that
        /// LocalUID.
        /// </summary>
        public int ProfilesCheckLocalUIDToIndex(string uid)
        {
            int profileCount = PlayerPrefs.GetInt("ProfileCount");

            for(int i=0;i<profileCount;i++)
            {
                string currentUid = PlayerPrefs.GetString("Profile" + i + "LocalUID");
                if (uid == currentUid)
                {
                    return i;
                }
            }
            return -1;
        }

        public int GetTargetAdsCheckCount()
        {            
            // Global counter kept with plain PlayerPrefs rather than PlayerPrefsElite, 0 when
            // unset; it belongs to no slot and is not exported.
            return PlayerPrefs.GetInt("TargetAdsCheckCount", 0);
        }

        public void SetTargetAdsCheckCount(int count)
        {
            PlayerPrefs.SetInt("TargetAdsCheckCount", count);
        }

        /// <summary>
        /// The getter reads the stored "CurrentProfile" key, not the cache; the setter writes the
        /// key and the cache together, and it is the way to switch the slot the per-profile
        /// properties use.
        /// </summary>
        public string currentProfileName
        {
            get
            {
                return PlayerPrefs.GetString("CurrentProfile");
            }
            set
            {
                PlayerPrefsElite.SetString("CurrentProfile", value, 0);
                _currentProfileName = value;
            }
        }

        /// <summary>
        /// Reads and writes the active slot's nickname; the GetProfileNameTo… methods below read
        /// any slot by name without changing the active one.
        /// </summary>
        public string currentNickname
        {
            get
            {
                return PlayerPrefs.GetString(_currentProfileName + "NickName");
            }
            set
            {
                PlayerPrefsElite.SetString(_currentProfileName + "NickName", value, 0);
            }
        }

        public string GetProfileNameToNickname(string profileName)
        {
            return PlayerPrefs.GetString(profileName + "NickName");
        }

        public string GetProfileNameToLocalUID(string profileName)
        {
            return PlayerPrefs.GetString(profileName + "LocalUID");
        }

        /// <summary>
        /// An unset AccountKind reads as 0 and is cast to the AccountType member with value 0.
        /// </summary>
        public AccountType GetProfileNameToAccountType(string profileName)
        {
            return (AccountType)PlayerPrefs.GetInt(profileName + "AccountKind");
        }

        public string GetProfileNameToFacebookID(string profileName)
        {
            return PlayerPrefs.GetString(profileName + "FBUID");
        }

        public string localID
        {
            get
            {
                return PlayerPrefs.GetString(_currentProfileName + "LocalUID");
            }
            set
            {
                PlayerPrefsElite.SetString(_currentProfileName + "LocalUID", value, 0);
            }
        }

        public string facebookID
        {
            get
            {
                return PlayerPrefs.GetString(_currentProfileName + "FBUID");
            }
            set
            {
                PlayerPrefsElite.SetString(_currentProfileName + "FBUID", value, 0);
            }
        }

        /// <summary>
        /// Stored as text and parsed on every read, so an empty or malformed value makes
        /// double.Parse throw; CreateProfile writes "0" so a new slot parses. Parse and ToString
        /// both use the current culture's number format.
        /// </summary>
        public double experience
        {
            get
            {
                return double.Parse(PlayerPrefs.GetString(_currentProfileName + "Exp"));
            }
            set
            {
                PlayerPrefsElite.SetString(_currentProfileName + "Exp", value.ToString(), 0);
            }
        }

        /// <summary>
        /// Reads 0 for a slot without the key, since PlayerPrefs.GetInt defaults to 0.
        /// </summary>
        public int FuelCount
        {
            get
            {
                return PlayerPrefs.GetInt(_currentProfileName + "FuelCount");
            }
            set
            {
                PlayerPrefsElite.SetInt(_currentProfileName + "FuelCount", value, 0);
            }
        }

        /// <summary>
        /// Per-slot counter under its own key; GetAllDataJson, SetAllDataJson and DeleteProfile do
        /// not include this key.
        /// </summary>
        public int FuelTotalConsumeCount
        {
            get
            {
                return PlayerPrefs.GetInt(_currentProfileName + "FUEL_CONSUME_COUNT_KEY");
            }
            set
            {
                PlayerPrefsElite.SetInt(_currentProfileName + "FUEL_CONSUME_COUNT_KEY", value, 0);
            }
        }

        public string lastGetPlayCountTime
        {
            get
            {
                // When the slot has no time yet, the getter stores the current UTC time and
                // returns it, so a read can write, and the first read fixes the value.
                string timeString = PlayerPrefs.GetString(_currentProfileName + "LastPlayCountTime");

                if(timeString == string.Empty)
                {
                    timeString = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
                    PlayerPrefsElite.SetString(_currentProfileName + "LastPlayCountTime", timeString, 0);
                }
                
                return timeString;
            }
            set
            {
                PlayerPrefsElite.SetString(_currentProfileName + "LastPlayCountTime", value, 0);
            }
        }

        public AccountType accountType
        {
            get
            {
                return (AccountType)PlayerPrefs.GetInt(_currentProfileName + "AccountKind");
            }
            set
            {
                PlayerPrefsElite.SetInt(_currentProfileName + "AccountKind", (int)value, 0);
            }
        }

        public string lastFacebookLoginID
        {
            get
            {
                // Global key shared by all slots; DeleteProfile clears it when it matches the
                // Facebook ID of the slot being deleted.
                return PlayerPrefs.GetString("LastFBID");
            }
            set
            {
                PlayerPrefsElite.SetString("LastFBID", value, 0);
            }
        }

        public int currentPlaneUID
        {
            get
            {
                return PlayerPrefs.GetInt(_currentProfileName + "CrtGearID");
            }
            set
            {
                PlayerPrefsElite.SetInt(_currentProfileName + "CrtGearID", value, 0);
            }
        }

        public string collectionGearList
        {
            get
            {
                // When nothing is stored, returns a serialized empty list without saving it, so
                // the key stays empty until the setter runs.
                string jsonString = PlayerPrefs.GetString(_currentProfileName + "cltGaIds");

                if(jsonString == string.Empty)
                {
                    List<int> gearList = new List<int>();
                    jsonString = MsJson.Serialize(gearList);
                }

                return jsonString;
            }
            set
            {
                PlayerPrefsElite.SetString(_currentProfileName + "cltGaIds", value, 0);
            }
        }

        /// <summary>
        /// Returns the slot's planes as a JSON dictionary whose keys are plane UIDs as decimal text
        /// and whose values are plane records. An empty slot gets one plane built from the template
        /// PlaneManager.GetPlaneInfo(3) returns, which is saved and returned, so this getter needs
        /// PlaneManager.instance to work.
        /// </summary>
        public string planeList
        {
            get
            {
                string jsonString = PlayerPrefs.GetString(_currentProfileName + "PlaneList");
                if (jsonString == string.Empty)
                {
                    // 임시. 프로필 기본 데이터
                    PlaneInfo defaultPlaneInfo = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(3));

                    Dictionary<string, object> defaultPlaneState = new Dictionary<string, object>();
                    // The record layout built here (base fields, DefaultStat, six-entry
                    // UpgradeStat) is also built by AddPlane and SetPlaneInfoData, and the three
                    // must stay alike.
                    defaultPlaneState["TemplateID"] = defaultPlaneInfo.planeKind;
                    defaultPlaneState["AssembleCount"] = defaultPlaneInfo.assembleCount;
                    defaultPlaneState["GearClass"] = (int)defaultPlaneInfo.gearClass;
                    defaultPlaneState["GearGrade"] = (int)defaultPlaneInfo.gearGrade;
                    defaultPlaneState["SkillOpenCount"] = defaultPlaneInfo.skillOpenCount;
                    defaultPlaneState["TotalWorkmanship"] = defaultPlaneInfo.totalWorkmanship;

                    Dictionary<string, object> statDefaultDict = new Dictionary<string, object>();
                    statDefaultDict["Hp"] = defaultPlaneInfo.hp;
                    statDefaultDict["Sp"] = defaultPlaneInfo.sp;
                    statDefaultDict["MissileMinimum"] = defaultPlaneInfo.missileMinimum;
                    statDefaultDict["WorkmanshipBonus"] = defaultPlaneInfo.workmanshipBonus;
                    statDefaultDict["MissileFullCount"] = defaultPlaneInfo.missileFullCount;
                    statDefaultDict["ImportBonus"] = defaultPlaneInfo.importBonus;
                    statDefaultDict["SkillCoolTimeBonus"] = defaultPlaneInfo.skillCoolTimeBonus;
                    statDefaultDict["ExpBonus"] = defaultPlaneInfo.expBonus;

                    defaultPlaneState["DefaultStat"] = statDefaultDict;

                    List<object> statUpgradeList = new List<object>();

                    // UpgradeStat gets six entries; entry i is filled from upgradeStat[i] when i
                    // is at most the numeric gear grade, otherwise with zeros. Example: grade 2
                    // fills entries 0, 1 and 2 and zeros 3, 4 and 5, which needs upgradeStat to
                    // have at least three entries.
                    int loop = 6;
                    for (int i = 0; i < loop; i++)
                    {
                        Dictionary<string, object> statOne = new Dictionary<string, object>();

                        if ((int)defaultPlaneInfo.gearGrade >= i)
                        {
                            statOne["Hp"] = defaultPlaneInfo.upgradeStat[i]._hp;
                            statOne["Sp"] = defaultPlaneInfo.upgradeStat[i]._sp;
                            statOne["MissileMinimum"] = defaultPlaneInfo.upgradeStat[i]._missileMinimum;
                            statOne["WorkmanshipBonus"] = defaultPlaneInfo.upgradeStat[i]._workmanshipBonus;
                            statOne["MissileFullCount"] = defaultPlaneInfo.upgradeStat[i]._missileFullCount;
                            statOne["ImportBonus"] = defaultPlaneInfo.upgradeStat[i]._importBonus;
                            statOne["SkillCoolTimeBonus"] = defaultPlaneInfo.upgradeStat[i]._skillCoolTimeBonus;
                            statOne["ExpBonus"] = defaultPlaneInfo.upgradeStat[i]._expBonus;
                        }
                        else
                        {
                            statOne["Hp"] = 0;
                            statOne["Sp"] = 0;
                            statOne["MissileMinimum"] = 0;
                            statOne["WorkmanshipBonus"] = 0.0f;
                            statOne["MissileFullCount"] = 0;
                            statOne["ImportBonus"] = 0.0f;
                            statOne["SkillCoolTimeBonus"] = 0.0f;
                            statOne["ExpBonus"] = 0.0f;
                        }

                        statUpgradeList.Add(statOne);
                    }

                    defaultPlaneState["UpgradeStat"] = statUpgradeList;

                    Dictionary<string, object> defaultDict = new Dictionary<string, object>();
                    // The plane key is the UTC time as H, mm and ss followed by a three-digit
                    // random number, passed through int.Parse so leading zeros are dropped.
                    // Example: 0:05:07 with random 42 gives "00507042", stored as "507042", the
                    // same form planeUID.ToString() produces. The largest value, 235959999, fits
                    // in an int.
                    string key = int.Parse(DateTime.UtcNow.ToString("Hmmss") + string.Format("{0:D3}", UnityEngine.Random.Range(0, 1000))).ToString();
                    defaultDict.Add(key, defaultPlaneState);

                    jsonString = MsJson.Serialize(defaultDict);

                    // Saved so later reads return the same generated key.
                    PlayerPrefsElite.SetString(_currentProfileName + "PlaneList", jsonString, 0);
                }

                return jsonString;
            }
            set
            {
                PlayerPrefsElite.SetString(_currentProfileName + "PlaneList", value, 0);
            }
        }

        /// <summary>
        /// Removes a plane by its UID key; an unknown UID changes nothing, since Dictionary.Remove
        /// then returns false, but the list is still serialized and saved.
        /// </summary>
        public void DeletePlane(int planeUID)
        {
            Dictionary<string, object> jsonDict = MsJson.Deserialize(planeList) as Dictionary<string, object>;
            jsonDict.Remove(planeUID.ToString());

            planeList = MsJson.Serialize(jsonDict);
        }

        /// <summary>
        /// Builds a record from planeInfo and adds it under key. Dictionary.Add throws
        /// ArgumentException when the key already exists, so this needs a new key; SetPlaneInfoData
        /// replaces instead.
        /// </summary>
        public void AddPlane(string key, PlaneInfo planeInfo)
        {
            Dictionary<string, object> planeData = new Dictionary<string, object>();
            planeData["TemplateID"] = planeInfo.planeKind;
            planeData["AssembleCount"] = planeInfo.assembleCount;
            planeData["GearClass"] = (int)planeInfo.gearClass;
            planeData["GearGrade"] = (int)planeInfo.gearGrade;
            planeData["SkillOpenCount"] = planeInfo.skillOpenCount;
            planeData["TotalWorkmanship"] = planeInfo.totalWorkmanship;

            Dictionary<string, object> PlaneBasicStat = new Dictionary<string, object>();
            PlaneBasicStat["Hp"] = planeInfo.hp;
            PlaneBasicStat["Sp"] = planeInfo.sp;
            PlaneBasicStat["MissileMinimum"] = planeInfo.missileMinimum;
            PlaneBasicStat["WorkmanshipBonus"] = planeInfo.workmanshipBonus;
            PlaneBasicStat["MissileFullCount"] = planeInfo.missileFullCount;
            PlaneBasicStat["ImportBonus"] = planeInfo.importBonus;
            PlaneBasicStat["SkillCoolTimeBonus"] = planeInfo.skillCoolTimeBonus;
            PlaneBasicStat["ExpBonus"] = planeInfo.expBonus;

            planeData["DefaultStat"] = PlaneBasicStat;

            List<object> PlaneUpgradeList = new List<object>();

            // Same six-entry rule as in the planeList default: entries above the gear grade are
            // zeros.
            int loop = 6;
            for (int i = 0; i < loop; i++)
            {
                Dictionary<string, object> statOne = new Dictionary<string, object>();

                if ((int)planeInfo.gearGrade >= i)
                {
                    statOne["Hp"] = planeInfo.upgradeStat[i]._hp;
                    statOne["Sp"] = planeInfo.upgradeStat[i]._sp;
                    statOne["MissileMinimum"] = planeInfo.upgradeStat[i]._missileMinimum;
                    statOne["WorkmanshipBonus"] = planeInfo.upgradeStat[i]._workmanshipBonus;
                    statOne["MissileFullCount"] = planeInfo.upgradeStat[i]._missileFullCount;
                    statOne["ImportBonus"] = planeInfo.upgradeStat[i]._importBonus;
                    statOne["SkillCoolTimeBonus"] = planeInfo.upgradeStat[i]._skillCoolTimeBonus;
                    statOne["ExpBonus"] = planeInfo.upgradeStat[i]._expBonus;
                }
                else
                {
                    statOne["Hp"] = 0;
                    statOne["Sp"] = 0;
                    statOne["MissileMinimum"] = 0;
                    statOne["WorkmanshipBonus"] = 0.0f;
                    statOne["MissileFullCount"] = 0;
                    statOne["ImportBonus"] = 0.0f;
                    statOne["SkillCoolTimeBonus"] = 0.0f;
                    statOne["ExpBonus"] = 0.0f;
                }

                PlaneUpgradeList.Add(statOne);
            }

            planeData["UpgradeStat"] = PlaneUpgradeList;
            
            // The planeList getter runs here, so an empty slot first gets its default plane and
            // the new one is added beside it.
            Dictionary<string, object> jsonDict = MsJson.Deserialize(planeList) as Dictionary<string, object>;
            jsonDict.Add(key, planeData);

            planeList = MsJson.Serialize(jsonDict);
        }

        /// <summary>
        /// Sets one top-level field of a plane record, such as "AssembleCount", to a float; fields
        /// inside DefaultStat or UpgradeStat are not reached this way. A UID not in the list throws
        /// KeyNotFoundException.
        /// </summary>
        public void SetPlaneDataValue(int planeUID, string key, float value)
        {
            Dictionary<string, object> jsonDict = MsJson.Deserialize(planeList) as Dictionary<string, object>;
            Dictionary<string, object> planeInfo = jsonDict[planeUID.ToString()] as Dictionary<string, object>;
            planeInfo[key] = value;
            jsonDict[planeUID.ToString()] = planeInfo;

            planeList = MsJson.Serialize(jsonDict);
        }

        /// <summary>
        /// Rebuilds the whole record for planeUID from planeInfo and stores it through the indexer,
        /// so it inserts a new entry or overwrites an existing one.
        /// </summary>
        public void SetPlaneInfoData(int planeUID, PlaneInfo planeInfo)
        {
            Dictionary<string, object> planeData = new Dictionary<string, object>();
            planeData["TemplateID"] = planeInfo.planeKind;
            planeData["AssembleCount"] = planeInfo.assembleCount;
            planeData["GearClass"] = (int)planeInfo.gearClass;
            planeData["GearGrade"] = (int)planeInfo.gearGrade;
            planeData["SkillOpenCount"] = planeInfo.skillOpenCount;
            planeData["TotalWorkmanship"] = planeInfo.totalWorkmanship;

            Dictionary<string, object> PlaneBasicStat = new Dictionary<string, object>();
            PlaneBasicStat["Hp"] = planeInfo.hp;
            PlaneBasicStat["Sp"] = planeInfo.sp;
            PlaneBasicStat["MissileMinimum"] = planeInfo.missileMinimum;
            PlaneBasicStat["WorkmanshipBonus"] = planeInfo.workmanshipBonus;
            PlaneBasicStat["MissileFullCount"] = planeInfo.missileFullCount;
            PlaneBasicStat["ImportBonus"] = planeInfo.importBonus;
            PlaneBasicStat["SkillCoolTimeBonus"] = planeInfo.skillCoolTimeBonus;
            PlaneBasicStat["ExpBonus"] = planeInfo.expBonus;

            planeData["DefaultStat"] = PlaneBasicStat;

            List<object> PlaneUpgradeList = new List<object>();

            int loop = 6;
            for (int i = 0; i < loop; i++)
            {
                Dictionary<string, object> statOne = new Dictionary<string, object>();

                if ((int)planeInfo.gearGrade >= i)
                {
                    statOne["Hp"] = planeInfo.upgradeStat[i]._hp;
                    statOne["Sp"] = planeInfo.upgradeStat[i]._sp;
                    statOne["MissileMinimum"] = planeInfo.upgradeStat[i]._missileMinimum;
                    statOne["WorkmanshipBonus"] = planeInfo.upgradeStat[i]._workmanshipBonus;
                    statOne["MissileFullCount"] = planeInfo.upgradeStat[i]._missileFullCount;
                    statOne["ImportBonus"] = planeInfo.upgradeStat[i]._importBonus;
                    statOne["SkillCoolTimeBonus"] = planeInfo.upgradeStat[i]._skillCoolTimeBonus;
                    statOne["ExpBonus"] = planeInfo.upgradeStat[i]._expBonus;
                }
                else
                {
                    statOne["Hp"] = 0;
                    statOne["Sp"] = 0;
                    statOne["MissileMinimum"] = 0;
                    statOne["WorkmanshipBonus"] = 0.0f;
                    statOne["MissileFullCount"] = 0;
                    statOne["ImportBonus"] = 0.0f;
                    statOne["SkillCoolTimeBonus"] = 0.0f;
                    statOne["ExpBonus"] = 0.0f;
                }

                PlaneUpgradeList.Add(statOne);
            }

            planeData["UpgradeStat"] = PlaneUpgradeList;

            Dictionary<string, object> jsonDict = MsJson.Deserialize(planeList) as Dictionary<string, object>;
            jsonDict[planeUID.ToString()] = planeData;

            planeList = MsJson.Serialize(jsonDict);
        }

        /// <summary>
        /// Replaces the UpgradeStat entry at gearGrade's numeric value; with six entries, an index
        /// of 6 or more throws ArgumentOutOfRangeException, and an unknown UID throws
        /// KeyNotFoundException. If MsJson does not return the array as List&lt;object&gt;,
        /// upgradeStatList is null and the indexer throws.
        /// </summary>
        public void SetPlaneDataUpgradeStat(int planeUID, GearGrade gearGrade, PlaneStat planeStat)
        {
            Dictionary<string, object> jsonDict = MsJson.Deserialize(planeList) as Dictionary<string, object>;
            Dictionary<string, object> planeInfo = jsonDict[planeUID.ToString()] as Dictionary<string, object>;
            List<object> upgradeStatList = planeInfo["UpgradeStat"] as List<object>;

            Dictionary<string, object> upgradeStat = new Dictionary<string, object>();
            upgradeStat["Hp"] = planeStat._hp;
            upgradeStat["Sp"] = planeStat._sp;
            upgradeStat["MissileMinimum"] = planeStat._missileMinimum;
            upgradeStat["WorkmanshipBonus"] = planeStat._workmanshipBonus;
            upgradeStat["MissileFullCount"] = planeStat._missileFullCount;
            upgradeStat["ImportBonus"] = planeStat._importBonus;
            upgradeStat["SkillCoolTimeBonus"] = planeStat._skillCoolTimeBonus;
            upgradeStat["ExpBonus"] = planeStat._expBonus;

            upgradeStatList[(int)gearGrade] = upgradeStat;

            planeInfo["UpgradeStat"] = upgradeStatList;
            jsonDict[planeUID.ToString()] = planeInfo;

            planeList = MsJson.Serialize(jsonDict);
        }

        public string NewPlaneIndexList
        {
            get
            {
                // Per-slot list; a serialized empty list is returned, not saved, when unset; not
                // exported and not moved by DeleteProfile.
                string jsonString = PlayerPrefs.GetString(_currentProfileName + "NewPL");

                if (jsonString == string.Empty)
                    jsonString = MsJson.Serialize(new List<int>());

                return jsonString;
            }
            set
            {
                PlayerPrefsElite.SetString(_currentProfileName + "NewPL", value, 0);
            }
        }

        public string ScenarioDatas
        {
            get
            {
                // Default is a dictionary with "SceanrioData" set to null, saved on first read;
                // SetScenarioData replaces that null with a dictionary keyed by scenario ID. The
                // key name keeps this spelling everywhere, including the exported keys.
                string jsonString = PlayerPrefs.GetString(_currentProfileName + "SceanrioData");

                if (jsonString == string.Empty)
                {
                    Dictionary<string, object> defaultSceanrioDict = new Dictionary<string, object>();
                    defaultSceanrioDict.Add("SceanrioData", null);

                    jsonString = MsJson.Serialize(defaultSceanrioDict);
                    PlayerPrefsElite.SetString(_currentProfileName + "SceanrioData", jsonString, 0);
                }

                return jsonString;
            }
            set
            {
                PlayerPrefsElite.SetString(_currentProfileName + "SceanrioData", value, 0);
            }
        }

        /// <summary>
        /// Updates or creates one scenario's record. For an existing record the star score of
        /// missionLevel is overwritten, not compared, success and fail counts and the score are
        /// replaced, and RwdCplt is only ever set to "1", never back to "0". A new record gets a
        /// star score for every level, RwdCplt from rewardCompletion, the counts and the score;
        /// counts are stored as text.
        /// </summary>
        public void SetScenarioData(string scenarioID, MissionLevel missionLevel, int score, long starScore, bool rewardCompletion, int successCount, int failCount)
        {
            Dictionary<string, object> jsonDict = (Dictionary<string,object>)MsJson.Deserialize(ScenarioDatas);
            Dictionary<string, object> sceanrioDict = jsonDict["SceanrioData"] as Dictionary<string, object>;

            if (sceanrioDict == null)
                sceanrioDict = new Dictionary<string, object>();

            if (sceanrioDict.ContainsKey(scenarioID))
            {
                Dictionary<string, object> scenarioInfo = sceanrioDict[scenarioID] as Dictionary<string, object>;
                // An existing record without a "StarScr" dictionary gives null here and the
                // indexer below throws.
                Dictionary<string, object> scenarioRankDict = scenarioInfo["StarScr"] as Dictionary<string, object>;

                scenarioRankDict[missionLevel.ToString()] = starScore;
                scenarioInfo["StarScr"] = scenarioRankDict;

                if (rewardCompletion)
                    scenarioInfo["RwdCplt"] = "1";

                scenarioInfo["ScsCnt"] = successCount.ToString();

                scenarioInfo["FlCnt"] = failCount.ToString();

                scenarioInfo["SnroScr"] = score;

                sceanrioDict[scenarioID] = scenarioInfo;
            }
            else
            {
                Dictionary<string, object> scenarioInfo = new Dictionary<string, object>();

                Dictionary<string, object> rankDict = new Dictionary<string, object>();

                // A new entry gets every level from Trainee to Hero, with 0 for all levels except
                // the given one. This relies on the MissionLevel values being contiguous.
                for (MissionLevel level = MissionLevel.Trainee; level <= MissionLevel.Hero; ++level)
                {
                    if (level == missionLevel)
                    {
                        rankDict.Add(missionLevel.ToString(), starScore);
                    }
                    else
                        rankDict.Add(level.ToString(), 0);
                }

                scenarioInfo.Add("StarScr", rankDict);
                scenarioInfo.Add("RwdCplt", (rewardCompletion ? "1" : "0"));

                scenarioInfo.Add("ScsCnt", successCount.ToString());

                scenarioInfo.Add("FlCnt", failCount.ToString());

                scenarioInfo.Add("SnroScr", score);

                sceanrioDict.Add(scenarioID, scenarioInfo);
            }

            jsonDict["SceanrioData"] = sceanrioDict;

            // Writes the key directly instead of through the ScenarioDatas setter; both use the
            // same slot key.
            PlayerPrefsElite.SetString(_currentProfileName + "SceanrioData", MsJson.Serialize(jsonDict), 0);
        }

        public string ItemList
        {
            get
            {
                // Default holds nine item kinds at count 0 under "ItemList" and is saved on first
                // read; any other kind appears only once SetItem writes it.
                string jsonString = PlayerPrefs.GetString(_currentProfileName + "ItemList");

                if (jsonString == string.Empty)
                {
                    Dictionary<string, object> dict = new Dictionary<string,object>();
                    Dictionary<string, object> itemDict = new Dictionary<string, object>();

                    itemDict.Add(NewItemKind.Exp50.ToString(), 0);
                    itemDict.Add(NewItemKind.Exp70.ToString(), 0);
                    itemDict.Add(NewItemKind.Exp100.ToString(), 0);
                    itemDict.Add(NewItemKind.Exp200.ToString(), 0);
                    itemDict.Add(NewItemKind.Workmanship50.ToString(), 0);
                    itemDict.Add(NewItemKind.Workmanship70.ToString(), 0);
                    itemDict.Add(NewItemKind.Workmanship100.ToString(), 0);
                    itemDict.Add(NewItemKind.Workmanship200.ToString(), 0);

					//  조합 시스템 구현
					itemDict.Add(NewItemKind.AssembleItem.ToString(), 0);

                    dict.Add("ItemList", itemDict);

                    jsonString = MsJson.Serialize(dict);
                    PlayerPrefsElite.SetString(_currentProfileName + "ItemList", jsonString, 0);
                }

                return jsonString;
            }
            set
            {
                PlayerPrefsElite.SetString(_currentProfileName + "ItemList", value, 0);
            }
        }

        /// <summary>
        /// Sets an absolute count for one item kind, adding the kind if missing; the earlier count
        /// is not added to.
        /// </summary>
        public void SetItem(NewItemKind itemKind, int count)
        {
            Dictionary<string, object> jsonDict = MsJson.Deserialize(ItemList) as Dictionary<string, object>;
            Dictionary<string, object> itemDict = jsonDict["ItemList"] as Dictionary<string, object>;

            itemDict[itemKind.ToString()] = count;
            jsonDict["ItemList"] = itemDict;

            PlayerPrefsElite.SetString(_currentProfileName + "ItemList", MsJson.Serialize(jsonDict), 0);
        }
        
        public string GetMoneys
        {
            get
            {
                // Read-only: balances change through SetMoney. The default, Gold and Jewel at 0,
                // is saved on first read.
                string jsonString = PlayerPrefs.GetString(_currentProfileName + "Money");

                if (jsonString == string.Empty)
                {
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    Dictionary<string, object> moneyDict = new Dictionary<string, object>();

                    moneyDict.Add(MoneyKind.Gold.ToString(), 0);
                    moneyDict.Add(MoneyKind.Jewel.ToString(), 0);

                    dict.Add("Money", moneyDict);

                    jsonString = MsJson.Serialize(dict);
                    PlayerPrefsElite.SetString(_currentProfileName + "Money", jsonString, 0);
                }

                return jsonString;
            }
        }

        /// <summary>
        /// Sets the balance to num, overwriting it: Gold 500 with num 300 stores 300. The old value
        /// is read first, so a kind missing from the stored dictionary throws KeyNotFoundException
        /// and a non-integer value throws InvalidCastException.
        /// </summary>
        public void SetMoney(MoneyKind moneyKind, int num)
        {
            Dictionary<string, object> jsonDict = MsJson.Deserialize(GetMoneys) as Dictionary<string, object>;
            Dictionary<string, object> moneyDict = jsonDict["Money"] as Dictionary<string, object>;

            int changeNum = (int)(long)moneyDict[moneyKind.ToString()];
            changeNum = num;
            moneyDict[moneyKind.ToString()] = changeNum;
            jsonDict["Money"] = moneyDict;

            PlayerPrefsElite.SetString(_currentProfileName + "Money", MsJson.Serialize(jsonDict), 0);
        }

        public string ShopData
        {
            get
            {
                // An empty slot gets a newly rolled shop from ResetTodayShopData, which also saves
                // it.
                string jsonString = PlayerPrefs.GetString(_currentProfileName + "Shop");

                if (jsonString == string.Empty)
                    jsonString = ResetTodayShopData();

                return jsonString;
            }
            set
            {
                PlayerPrefsElite.SetString(_currentProfileName + "Shop", value, 0);
            }
        }

        /// <summary>
        /// Creates a new shop with refresh time, zero lock and refresh count, six planes and six
        /// buy flags, then saves and returns the JSON; ShopPlaneIsBuy[i] belongs to
        /// ShopPlaneList[i].
        /// </summary>
        public string ResetTodayShopData()
        {
            Dictionary<string, object> jsonDict = new Dictionary<string, object>();
            Dictionary<string, object> shopDataDict = new Dictionary<string, object>();

            System.DateTime dateTime = System.DateTime.Now;
            // Integer division rounds the local hour down to a multiple of six. Example: 14:37
            // gives 14 / 6 = 2, stored as that day at 12:00:00.
            int hour = (int)(dateTime.Hour / 6);

            shopDataDict.Add("ShopLastRfrsTime", new System.DateTime(dateTime.Year, dateTime.Month, dateTime.Day, hour * 6, 0, 0).ToString("yyyy-MM-dd HH:mm:ss"));
            shopDataDict.Add("ShopLock", 0);
            shopDataDict.Add("ShopRfrshCount", 0);

            List<int> shopRandomPlaneList = new List<int>();

            PlaneManager planeManager = PlaneManager.instance;
            int range = 6;
            for (int i = 0; i < range; ++i)
            {
                // GetGearID gives IDs 1 to 110; the loop below ends only if that range holds at
                // least six distinct planeKinds with a price, and sameness is judged by planeKind,
                // not by the rolled ID.
                int randomPlaneID = GetGearID();
                PlaneInfo planeInfo = planeManager.GetPlaneInfo(randomPlaneID);

                // 골드 or 젬과 플레인list에 값이 없는 키를얻어 값을 넣음
                while ((planeInfo.goldPrice <= 0 && planeInfo.jewelPrice <= 0) || shopRandomPlaneList.Contains(planeInfo.planeKind))
                {
                    randomPlaneID = GetGearID();
                    planeInfo = planeManager.GetPlaneInfo(randomPlaneID);
                }

                shopRandomPlaneList.Add(planeInfo.planeKind);
            }

            shopDataDict.Add("ShopPlaneList", shopRandomPlaneList);

            // Six zeros, one per plane, in the order of ShopPlaneList.
            List<int> BuyState = new List<int>
                    {
                        0,
                        0,
                        0,
                        0,
                        0,
                        0
                   };
            shopDataDict.Add("ShopPlaneIsBuy", BuyState);

            jsonDict.Add("Shop", shopDataDict);
            string json = MsJson.Serialize(jsonDict);
            PlayerPrefsElite.SetString(_currentProfileName + "Shop", json, 0);

            return json;
        }

        /// <summary>
        /// Sets one integer field of the shop, such as "ShopLock", adding the key if missing.
        /// </summary>
        public void SetShopData(string dataKey, int num)
        {
            Dictionary<string, object> jsonDict = MsJson.Deserialize(ShopData) as Dictionary<string, object>;
            Dictionary<string, object> shopDataDict = jsonDict["Shop"] as Dictionary<string, object>;

            shopDataDict[dataKey] = num;
            jsonDict["Shop"] = shopDataDict;

            PlayerPrefsElite.SetString(_currentProfileName + "Shop", MsJson.Serialize(jsonDict), 0);
        }

        /// <summary>
        /// Finds the first shop entry whose plane kind equals planeKind and sets its buy flag to 1
        /// or 0; with no match the data is saved unchanged. List elements are read as long, hence
        /// the double cast.
        /// </summary>
        public void SetBuyStatePlane(int planeKind, bool state)
        {
            Dictionary<string, object> jsonDict = MsJson.Deserialize(ShopData) as Dictionary<string, object>;
            Dictionary<string, object> shopDataDict = jsonDict["Shop"] as Dictionary<string, object>;

            List<object> shopPlaneList = shopDataDict["ShopPlaneList"] as List<object>;
            for (int i=0; i<shopPlaneList.Count; ++i)
            {
                if ((int)((long)shopPlaneList[i]) == planeKind)
                {
                    List<object> buyStates = shopDataDict["ShopPlaneIsBuy"] as List<object>;
                    buyStates[i] = state == false ? 0 : 1;
                    shopDataDict["ShopPlaneIsBuy"] = buyStates;
                    break;
                }
            }
            jsonDict["Shop"] = shopDataDict;

            PlayerPrefsElite.SetString(_currentProfileName + "Shop", MsJson.Serialize(jsonDict), 0);
        }

        /// <summary>
        /// Rerolls the six shop planes and clears their buy flags, clears the lock and adds 1 to
        /// the refresh count (2 becomes 3), but keeps ShopLastRfrsTime; ResetTodayShopData also
        /// resets the time and the count.
        /// </summary>
        public string RefreshShopPlane()
        {
            string jsonString = ShopData;
            Dictionary<string, object> jsonDict = MsJson.Deserialize(jsonString) as Dictionary<string, object>;
            Dictionary<string, object> shopDict = jsonDict["Shop"] as Dictionary<string, object>;

            // 잠금 초기화
            shopDict["ShopLock"] = 0;
            // 갱신 카운트 카운트
            shopDict["ShopRfrshCount"] = 1 + (int)(long)shopDict["ShopRfrshCount"];
            // 리스트 초기화

            // 중복되는 값이 있을 수 있어 이전 읽었던 값 비교 필요
            List<int> shopRandomPlaneList = new List<int>();

            PlaneManager planeManager = PlaneManager.instance;
            int range = 6;
            for (int i = 0; i < range; ++i)
            {
                // The rejection test compares against shopRandomPlaneList, which starts empty in
                // this call; the previous plane list is not looked at.
                int randomPlaneID = GetGearID();
                PlaneInfo planeInfo = planeManager.GetPlaneInfo(randomPlaneID);

                // 골드 or 젬과 플레인list에 값이 없는 키를얻어 값을 넣음
                while((planeInfo.goldPrice <= 0 && planeInfo.jewelPrice <= 0) || shopRandomPlaneList.Contains(planeInfo.planeKind))
                {
                    randomPlaneID = GetGearID();
                    planeInfo = planeManager.GetPlaneInfo(randomPlaneID);
                }

                shopRandomPlaneList.Add(planeInfo.planeKind);
            }
            shopDict["ShopPlaneList"] = shopRandomPlaneList;
            shopDict["ShopPlaneIsBuy"] = new List<int> { 
                        0,
                        0,
                        0,
                        0,
                        0,
                        0
                    };

            jsonDict["Shop"] = shopDict;
            jsonString = MsJson.Serialize(jsonDict);
            PlayerPrefsElite.SetString(_currentProfileName + "Shop", jsonString, 0);
            

            return jsonString;
        }

        private int GetGearID()
        {
            // UnityEngine.Random.Range with int arguments excludes the upper bound, so the result
            // is 1 to 110.
            return UnityEngine.Random.Range(1, 111);
        }

        public string GambleData
        {
            get
            {
                // Default gamble state is saved on first read; its refresh time is the start of
                // the current eight-hour block of the local day. Example: 17:20 gives 17 / 8 = 2,
                // stored as 16:00:00.
                string jsonString = PlayerPrefs.GetString(_currentProfileName + "Gamble");

                if (jsonString == string.Empty)
                {
                    Dictionary<string, object> jsonDict = new Dictionary<string, object>();
                    Dictionary<string, object> gambleDataDict = new Dictionary<string, object>();

                    System.DateTime dateTime = System.DateTime.Now;
                    int hour = (int)(dateTime.Hour / 8);

                    gambleDataDict.Add("GambleLastRfrsTime", new System.DateTime(dateTime.Year, dateTime.Month, dateTime.Day, hour * 8, 0, 0).ToString("yyyy-MM-dd HH:mm:ss"));
                    gambleDataDict.Add("GearOpenCount", 0);
                    gambleDataDict.Add("GambleLock", 0);
                    gambleDataDict.Add("G1OpenState", 0);
                    gambleDataDict.Add("G2OpenState", 0);
                    gambleDataDict.Add("I1OpenState", 0);
                    gambleDataDict.Add("I2OpenState", 0);
                    gambleDataDict.Add("GambleRefreshCount", 0);

                    jsonDict.Add("Gamble", gambleDataDict);

                    jsonString = MsJson.Serialize(jsonDict);
                    PlayerPrefsElite.SetString(_currentProfileName + "Gamble", jsonString, 0);
                }

                return jsonString;
            }
            set
            {
                PlayerPrefsElite.SetString(_currentProfileName + "Gamble", value, 0);
            }
        }

        // 겜블 정보의 갱신 시간만 갱신해줌. 랜덤 시간이 지났을 때 처리
        public string RefreshTimeGamble()
        {
            // Starts a new eight-hour block: time, lock, the four open states and the refresh
            // count are reset, while GearOpenCount keeps its value.
            string jsonString = GambleData;
            Dictionary<string, object> jsonDict = MsJson.Deserialize(jsonString) as Dictionary<string, object>;
            Dictionary<string, object> gambleDict = jsonDict["Gamble"] as Dictionary<string, object>;

            System.DateTime dateTime = System.DateTime.Now;
            int hour = (int)(dateTime.Hour / 8);

            gambleDict["GambleLastRfrsTime"] = new System.DateTime(dateTime.Year, dateTime.Month, dateTime.Day, hour * 8, 0, 0).ToString("yyyy-MM-dd HH:mm:ss");
            gambleDict["GambleLock"] = 0;
            gambleDict["G1OpenState"] = 0;
            gambleDict["G2OpenState"] = 0;
            gambleDict["I1OpenState"] = 0;
            gambleDict["I2OpenState"] = 0;
            gambleDict["GambleRefreshCount"] = 0;

            jsonDict["Gamble"] = gambleDict;

            jsonString = MsJson.Serialize(jsonDict);
            PlayerPrefsElite.SetString(_currentProfileName + "Gamble", jsonString, 0);


            return jsonString;
        }

        /// <summary>
        /// Clears the lock and four open states and adds 1 to GambleRefreshCount, keeping
        /// GambleLastRfrsTime and GearOpenCount; RefreshTimeGamble resets the count to 0 instead.
        /// </summary>
        public string RefreshGamble()
        {
            string jsonString = GambleData;
            Dictionary<string, object> jsonDict = MsJson.Deserialize(jsonString) as Dictionary<string, object>;
            Dictionary<string, object> gambleDict = jsonDict["Gamble"] as Dictionary<string, object>;

            // 잠금 초기화
            gambleDict["GambleLock"] = 0;
            gambleDict["G1OpenState"] = 0;
            gambleDict["G2OpenState"] = 0;
            gambleDict["I1OpenState"] = 0;
            gambleDict["I2OpenState"] = 0;
            // 갱신 카운트 카운트
            gambleDict["GambleRefreshCount"] = 1 + (int)(long)gambleDict["GambleRefreshCount"];
            
            jsonDict["Gamble"] = gambleDict;

            jsonString = MsJson.Serialize(jsonDict);
            PlayerPrefsElite.SetString(_currentProfileName + "Gamble", jsonString, 0);

            return jsonString;
        }

        /// <summary>
        /// Sets one integer field of the gamble state, adding the key if absent.
        /// </summary>
        public void SetGambleData(string key, int num)
        {
            Dictionary<string, object> jsonDict = MsJson.Deserialize(GambleData) as Dictionary<string, object>;
            Dictionary<string, object> gambleDataDict = jsonDict["Gamble"] as Dictionary<string, object>;

            gambleDataDict[key] = num;
            jsonDict["Gamble"] = gambleDataDict;

            PlayerPrefsElite.SetString(_currentProfileName + "Gamble", MsJson.Serialize(jsonDict), 0);
        }

        /// <summary>
        /// Marks the given slot key, such as "G1OpenState", as opened with 1 and stores
        /// gearOpenCount as the new total. Any key is accepted, so an unknown name becomes a new
        /// field.
        /// </summary>
        public void OpenGambleGear(string gambleSlotKey, int gearOpenCount)
        {
            Dictionary<string, object> jsonDict = MsJson.Deserialize(GambleData) as Dictionary<string, object>;
            Dictionary<string, object> gambleDataDict = jsonDict["Gamble"] as Dictionary<string, object>;

            gambleDataDict[gambleSlotKey] = 1;
            gambleDataDict["GearOpenCount"] = gearOpenCount;

            jsonDict["Gamble"] = gambleDataDict;

            PlayerPrefsElite.SetString(_currentProfileName + "Gamble", MsJson.Serialize(jsonDict), 0);
        }

        /// <summary>
        /// Returns how often the random shop was opened today, resetting the count on the first
        /// call of a new local day. The stored time is a midnight, so Days &gt; 0 means at least 24
        /// hours have passed since it, i.e. a later day. Example: stored midnight of one day, now
        /// 00:10 the next day gives 24 h 10 min, Days 1, and the count returns to 0.
        /// </summary>
        public int GetRandomeShopOpenCount()
        {
            int count = 0;
            
            string lastTime = PlayerPrefs.GetString(_currentProfileName + "RDSLastTime");
            // First use for the slot: stores today's midnight and a zero count, and returns 0.
            if (lastTime == string.Empty)
            {
                DateTime viewTime = System.DateTime.Now;
                string date = new System.DateTime(viewTime.Year, viewTime.Month, viewTime.Day, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss");

                PlayerPrefsElite.SetString(_currentProfileName + "RDSLastTime", date, 0);
                PlayerPrefsElite.SetInt(_currentProfileName + "RDSOpenCount", 0, 0);

                // 열린 횟수는 0 리턴
            }
            else
            {
                string lastDay = PlayerPrefs.GetString(_currentProfileName + "RDSLastTime");
                // Convert.ToDateTime parses the stored text with the current culture; a clock set
                // back gives a negative span and no reset.
                TimeSpan lastSpan = System.DateTime.Now - System.Convert.ToDateTime(lastDay);

                // 마지막 기록 정보가 한날 지났다면
                if (lastSpan.Days > 0)
                {
                    // newDay = 현재 날짜
                    DateTime viewTime = System.DateTime.Now;
                    string date = new System.DateTime(viewTime.Year, viewTime.Month, viewTime.Day, 0, 0, 0).ToString("yyyy-MM-dd HH:mm:ss");

                    // 기존 저장된 마지막 시간을 현재 갱신된 날짜로 바꿔준 후에
                    PlayerPrefsElite.SetString(_currentProfileName + "RDSLastTime", date, 0);
                    PlayerPrefsElite.SetInt(_currentProfileName + "RDSOpenCount", 0, 0);
                }
                // 아직 갱신 날짜 전이라면 기존값 넘김
                // 기록된 하루 광고 시청 횟수 받아옴

                count = PlayerPrefsElite.GetInt(_currentProfileName + "RDSOpenCount");
            }

            return count;
        }

        public void AddRandomShopOpenCount()
        {
            // A new day is reset only by GetRandomeShopOpenCount, so an increment before that call
            // on a new day adds to the previous day's count. Reads through
            // PlayerPrefsElite.GetInt, unlike most getters here.
            int count = PlayerPrefsElite.GetInt(_currentProfileName + "RDSOpenCount");
            count++;

            PlayerPrefsElite.SetInt(_currentProfileName + "RDSOpenCount", count, 0);
        }

        public string WeekAttendance
        {
            get
            {
                // Global key shared by all slots; when unset, returns a serialized dictionary
                // holding an empty "WeekAttendance" list, without saving it.
                string jsonString = PlayerPrefs.GetString("WeekAttendance");

                if (jsonString == string.Empty)
                {
                    Dictionary<string, object> jsonDict = new Dictionary<string, object>();
                    jsonDict.Add("WeekAttendance", new List<object>());

                    jsonString = MsJson.Serialize(jsonDict);
                }

                return jsonString;
            }
            set
            {
                PlayerPrefsElite.SetString("WeekAttendance", value, 0);
            }
        }

        public void SetPlatformSaveCurrentProfile()
        {
            // Marks the active slot with CloudSave 1; it changes only through DeleteProfile
            // blanking or moving slots and SetAllDataJson importing.
            PlayerPrefsElite.SetInt(_currentProfileName + "CloudSave", 1, 0);
        }

        public bool GetPlatformSaveCurrentProfile()
        {
            // Any nonzero value counts as true; an unset key reads 0, so false.
            return PlayerPrefsElite.GetInt(_currentProfileName + "CloudSave") == 0 ? false : true;
        }

        // PlayerPref 키값의 계정 수 받아옴
        public static int GetProfileCount()
        {
            // 0 when the key was never written, which is how Init sees that no profile exists.
            return PlayerPrefs.GetInt("ProfileCount");
        }

        // 계정 리셋 기능
        public void ProfileAllDelete()
        {
            // Deletes from the highest index down, so each DeleteProfile call removes the current
            // last slot and nothing is shifted. Example: with three slots it deletes 2, 1, then 0,
            // ending with ProfileCount 0; "CurrentProfile" is cleared when the active slot comes
            // up, and LastFBID when a matching Facebook slot is deleted.
            int profileNum = GetProfileCount();
            for (int i = profileNum - 1; i >= 0; --i)
            {
                DeleteProfile(i);
            }
        }
    }
}
