/*
 * Central table of shared constants: tuning numbers for radar, camera and flight distances, string
 * keys for saved and server data, names of design tables, download locations, effect names, and
 * item and shop values, plus one helper that assembles a market address. Everything is const
 * except CenterSquare and Market_URL, so the values are fixed at compile time and copied into
 * every place that reads them. Other classes use several of the key strings as they stand;
 * FuelSendManager, for example, uses SEND_FUEL_ID_LIST both as a field name in server JSON and as
 * the key it writes back under.
 */
using UnityEngine;



public class Content
{
    public const float RadarDistanceRadius        = 15f;
	/// <summary>
	/// Set to a third of RadarDistanceRadius (5 against 15), so the warning radius lies inside the
	/// radar radius.
	/// </summary>
	public const float RadarWarningDistanceRadius = 5f;
    public const float CameraSlowDistanceRadius = 10f;
	public const float BreakRotateRate = 0.1f;

    /// <summary>
    /// PhaseNormalDistance is exactly twice PhaseGapDistance (30 against 15), but neither is
    /// derived from the other, so changing one leaves the other as it is.
    /// </summary>
    public const float PhaseNormalDistance = 30f;
    public const float PhaseGapDistance    = 15f;

    public const float VerticalMaxDistance   = 25f;
    public const float HorizontalMaxDistance = 25f;

    /// <summary>
    /// C# allows const only for built-in types and strings, so this Vector3 is a mutable static
    /// field instead. Any code may reassign it for every reader, while a Vector3 copied into a
    /// local is independent of it.
    /// </summary>
    public static Vector3 CenterSquare = new Vector3(5f, 5f, 5f);

    public const int FuelMaxCount     = 10;

    public static void DebugString(string str, bool isConsole = false)
    {
    }

//******************************************
// Get Value Data
//******************************************
    public const string NICK_NAME_KEY     = "NickName";
    /// <summary>
    /// Where these strings serve as keys, changing a value points the code at a different key, so
    /// data already stored under the old string would no longer be found.
    /// </summary>
    public const string LOCAL_UID_KEY     = "LocalUID";
    public const string FACEBOOK_UID_KEY  = "FBUID";

    public const string LEVEL_KEY         = "Level";
    public const string EXPERIENCE_KEY    = "Exp";
    public const string FUEL_COUNT_KEY    = "FuelCount";
    public const string FUEL_CONSUME_COUNT_KEY  = "FUEL_CONSUME_COUNT_KEY";
    public const string LAST_GET_PLAY_COUNT_TIME_KEY = "LastPlayCountTime";
    public const string CURRENT_LEAGUE_KEY= "Reague";
    public const string ACCOUNT_TYPE_KEY  = "AccountKind";
    public const string TUTORIAL_KEY      = "Tutorial";

    public const string CURRENT_GEAR_UID  = "CrtGearID";
    public const string CURRENT_GEAR_INFO = "CrtGearIF";
    public const string COLLECTION_GEAR_IDS = "cltGaIds";

    public const string PLANE_LIST_KEY    = "PlaneList";
    public const string NEW_PLANE_LIST_KEY = "NewPL";

    public const string APP_DATA_PRIVATE_KEY      = "AppDataPrivate";
    public const string CURRENT_PROFILE_NAME_KEY  = "CurrentProfile";
    public const string CURRENT_PROFILE_INDEX_KEY = "CurProfileIdx";
    public const string PROFILE_PREFIX            = "Profile";
    public const string PROFILE_COUNT_KEY         = "ProfileCount";

    public const string LAST_FACEBOOK_LOGIN_ID = "LastFBID";

    //ExpTable
    public const string EXPTABLE_TABLE_KEY        = "DualX_Design_Database - D_Exp";
    public const string EXPTABLE_SCOPE_KEY        = "ScopeExp";
    public const string EXPTABLE_TOTAL_EXP_KEY    = "TotalExp";

    //Plane
    public const string PLANE_TABLE_KEY           = "DualX_Design_Database - D_Gear";

    //Scenario
    public const string SCENARIO_TABLE_KEY        = "DualX_Design_Database - D_Scenario";

    //BaySkill
    public const string SKILL_TABLE_KEY           = "DualX_Design_Database - D_GearSkill";

    //Reward
    public const string REWARD_TABLE_KEY          = "DualX_Design_Database - D_ScenarioReward";

    //ScenarioStarScore
    public const string SCENARIO_STAR_SCORE_TABLE_KEY = "DualX_Design_Database - D_StarScore";
    
    //LevelOfDifficultyTable
    public const string LEVEL_OF_DEFFICULTY_TABLE_KEY = "DualX_Design_Database - D_LevelOfDifficulty";
    public const string ACE_GEAR_AI_TABLE_KEY         = "DualX_Design_Database - D_AceGearAI";
    public const string BACKGROUND_KEY                = "Background";
    //ScenarioNeedLevel
    public const string SCENARIO_NEED_LEVEL = "LevelCondition";
    //NeedClearScenario
    public const string NEED_CLEAR_SCENARIO1 = "ParentCondition";
    public const string NEED_CLEAR_SCENARIO2 = "ParentCondition2";
    //ScenarioStepKind
    public const string SCENARIO_STEP_KIND  = "MissionDivide";
    //ScenarioScoreType
    public const string SCORETYPE_KEY = "ScoreType";
    //EnemysUID
    public const string ENEMYS_UID = "Enemys";
    //AICount
    public const string AI_COUNT_KEY = "AICount";
    //LevelOfDifficulty
    public const string LEVEL_OF_DEFFICULTY_KEY = "LevelDifficulty";
    //MissileDodgePercent
    public const string MISSILE_DODGE_PERCENT = "MisDP";


    //ScenarioData
    public const string SCENARIO_DATA_KEY = "SceanrioData";
    public const string STAR_SCORES = "StarScr";
    public const string REWARD_COMPLETION = "RwdCplt";
    public const string SUCCESS_COUNT = "ScsCnt";
    public const string FAIL_COUNT = "FlCnt";

    public const string StarScorePrefix = "Star";
    public const string SCENARIO_SCORE_KEY = "SnroScr";
    public const string SCENARIO_PREFIX = "Snro";

    public const string PLANE_KIND_KEY        = "TemplateID";
    public const string ASSEMBLE_COUNT_KEY    = "AssembleCount";
    public const string GEAR_CLASS_KEY        = "GearClass";
    public const string GEAR_GRADE_KEY        = "GearGrade";
    public const string SKILL_OPEN_COUNT_KEY  = "SkillOpenCount";
    public const string TOTAL_WORKMANSHIP_KEY = "TotalWorkmanship";
    public const string DEFAULT_STAT_KEY      = "DefaultStat";
    public const string UPGRADE_STAT_KEY      = "UpgradeStat";

    public const string HP_KEY = "Hp";
    public const string SP_KEY = "Sp";
    public const string MISSILE_MINIMUM_KEY = "MissileMinimum";
    public const string WORKMANSHIP_BONUS_KEY = "WorkmanshipBonus";
    public const string MISSILE_FULL_COUNT_KEY = "MissileFullCount";
    public const string IMPORT_BONUS_KEY = "ImportBonus";
    public const string SKILL_COOL_TIME_BONUS_KEY = "SkillCoolTimeBonus";
    public const string EXP_BONUS_KEY = "ExpBonus";

    public const string SEND_FUEL_ID_LIST = "SFIList";
    public const string INVITE_ID_LIST = "IIList";
    public const string INVITE_COUNT  = "ICount";
    public const string SCENARIO_REWARD_SCORE = "SRwdSce";
    public const string SCENARIO_TOP_RANK_COUNT = "STRKCount";

    public const string WEEK_ATTENDANCE = "WeekAttendance";
    public const string MSG_LIST = "MSGList";

    /// <summary>
    /// REWARD_EXP holds the same string as EXPERIENCE_KEY, so code comparing against one also
    /// matches the other.
    /// </summary>
    public const string REWARD_EXP = "Exp";
    public const string REWARD_Workmanship = "Workmanship";
    public const string REWARD_Gold = "Gold";
    public const string REWARD_Jewel = "Jewel";
    public const string REWARD_Gear1 = "Gear1";
    public const string REWARD_Gear2 = "Gear2";
    public const string REWARD_Gear3 = "Gear3";

    //Item
    public const string ITEM_LIST_KEY = "ItemList";

//******************************************
// Get Value Data
//******************************************


//******************************************

    public const string MONEYS_KEY = "Money";

//Shop Data
    public const string RANDOME_SHOP_LAST_TIME = "RDSLastTime";
    public const string RANDOME_SHOP_OPEN_COUNT = "RDSOpenCount";

    public const string SHOP_DATA_KEY = "Shop";
    public const string SHOP_LOCK_KEY = "ShopLock";
    public const string SHOP_REFRESH_COUNT_KEY = "ShopRfrshCount";
    public const string SHOP_LAST_REFRESH_TIME_KEY = "ShopLastRfrsTime";
    public const string SHOP_PLANE_LIST_KEY = "ShopPlaneList";
    public const string SHOP_PLANE_IS_BUY_KEY = "ShopPlaneIsBuy";

    public const string GAMBLE_DATA_KEY = "Gamble";
    public const string GAMBLE_LOCK_KEY = "GambleLock";
    public const string GAMBLE_LAST_REFRESH_TIME_KEY = "GambleLastRfrsTime";
    public const string GAMBLE_GEAR_OPEN_COUNT = "GearOpenCount";
    public const string GAMBLE_GEAR1_OPEN_STATE = "G1OpenState";
    public const string GAMBLE_GEAR2_OPEN_STATE = "G2OpenState";
    public const string GAMBLE_ITEM1_OPEN_STATE = "I1OpenState";
    public const string GAMBLE_ITEM2_OPEN_STATE = "I2OpenState";
    public const string GAMBLE_REFRESH_COUNT = "GambleRefreshCount";
//Shop Data
	public const string DATA_VERSION_FILE_NAME = "ver.info";
    public const string GEAR_VERSION_FILE_NAME = "Ver_Gear.txt";
    public const string MAP_VERSION_FILE_NAME = "Ver_Map.txt";

    /// <summary>
    /// These URLs end in the same file names held by DATA_VERSION_FILE_NAME, GEAR_VERSION_FILE_NAME
    /// and MAP_VERSION_FILE_NAME, and DataVersionInfoURL equals DataDFilePrefixURL followed by that
    /// file name. The strings are written out separately, so editing one location or name does not
    /// update the others.
    /// </summary>
    public const string DataVersionInfoURL     = "http://cdn.content.example/live/design/ver.info";
    public const string GearVersionInfoURL     = "http://cdn.content.example/live/resource/gear/Ver_Gear.txt";
    public const string MapVersionInfoURL     = "http://cdn.content.example/live/resource/map/Ver_Map.txt";
    
 public const string DataDFilePrefixURL     = "http://cdn.content.example/live/design/";
    /// <summary>
    /// These two carry a {0} slot and are complete only after string.Format fills it with one
    /// argument. DataDFilePrefixURL has no slot and ends in a slash, so text is appended to it
    /// directly instead.
    /// </summary>
    public const string GearAssetFilePrefixURL     = "http://cdn.content.example/live/resource/gear/{0}";
    public const string MapAssetFilePrefixURL     = "http://cdn.content.example/live/resource/map/{0}";

    public const string ServerAddress = "http://game-server.example";
    public const string ClientKey = "YOUR_CLIENT_KEY";

    //Effect
    public const string MissileExplosionName = "MissileExplosion";
    public const string PlaneExplosionName = "PlaneExplosion";
    public const string SpecialShipExplosionName = "SpecialShipExplosion";
    public const string MineExplosionName = "MineExplosionSprite";

    public const int SelectItemMaxCount = 3;
    public const int HPItemAddValue = 2;
    public const int SPItemAddValue = 30;
    public const int AttackSkillItemAddValue = 2;
    public const float DefenceSkillItemAddValue = 1f;
    /// <summary>
    /// Stored as the fraction 0.3 rather than the number 30, and as a float, while the HP, SP and
    /// attack values are ints.
    /// </summary>
    public const float ImportItemAddPercent = 0.3f;

    public const int AssembleCostGold = 1000;
    public const int AssembleCostJewel = 10;

    public const int GearKindCount = 111;
    /// <summary>
    /// Both intervals are whole numbers held as ints: 8 for the gamble and 6 for the shop.
    /// </summary>
    public const int GambleRefreshHoursTime = 8;
    public const int ShopRefreshHoursTime = 6;

    /// <summary>
    /// Builds a new string on every call by appending four fixed parts in order with no separators
    /// added, so each part except the final file name must end in its own slash. The result is the
    /// same on every call.
    /// </summary>
    public static string Market_URL()
    {
        string url = "http://cdn.content.example/";
        url += "live/marketurl/";
        url += "canada/";
        url += "AndroidMarket.txt";

        return url;
    }

    public const string FIRST_GIVE_JEWEL = "GiveJewel";

}
