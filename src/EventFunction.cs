/// <summary>
/// Static delegate slots where other code stores handlers: one slot per server request, Facebook
/// step, value update, assemble result and play step. Each slot holds one handler for the whole
/// program and starts as null. FuelSendManager, for example, stores its reply handler in
/// ProjectGetData just before it requests project data.
/// </summary>
public class EventFunction : UnityEngine.MonoBehaviour
{
//******************************************************
// Server Data Event ***********************************
//******************************************************
    public static EventRequestResult AccountCreate ;
    public static EventRequestResult AccountLink   ;
    public static EventRequestResult AccountGetLocalID;
    public static EventRequestResult AccountGetData;
    public static EventRequestResult DataGetAll    ;
    public static EventRequestResult DataGet       ;
    public static EventRequestResult DataSet       ;
    public static EventRequestResult DataAdd       ;
    public static EventRequestResult DataSub       ;

    public static EventRequestResult CreateAccountInitData ;
    public static EventRequestResult AccountGetDataFriend;
    public static EventRequestResult RankingUpdateScore;
    public static EventRequestResult RankingGetSession;
    public static EventRequestResult RankingGetSessionFriend;
    public static EventRequestResult RankingGetMy;
    public static EventRequestResult MatchingSearchUser;
    public static EventRequestResult MessageRecv;
    public static EventRequestResult MessageSend;
    /// <summary>
    /// Assigning with = replaces the stored handler rather than adding to it, so the slot holds
    /// only the most recent assignment.
    /// </summary>
    public static EventRequestResult ProjectGetData;

    public static EventBoolResult FacebookInitFinish;
    public static EventBoolResult FacebookLoginSuccess;
    public static EventBoolResult FacebookLogoff     ;

    public static EventSetIntValue playEnableCountUpdate ;
    public static EventSetIntValue playScoreUpdate       ;
    public static EventBoolResult  effectSoundEnable     ;
    
    public static EventSetIntValue goldUpdate            ;
    public static EventSetIntValue jewelUpdate           ;

    public static EventPlaneInfoResult assembleResultPlaneInfo;

    public static EventCall EventPlayStartStep;
    public static EventCall EventPlayEndStep;    
//******************************************************
// Server Data Event ***********************************
//******************************************************
} 
