/*
 * Keeps the shop's offer: the planes on sale, whether each was bought, a lock flag, a refresh
 * count and the last refresh time. State comes from a local profile dictionary
 * (InitLocalAndCloudData) or from server responses (Init and the ResultDataGet handlers). When the
 * whole hours since the last refresh reach Content.ShopRefreshHoursTime, a new offer is taken from
 * Profile or generated here. The server and the local save both store 0 for locked and 1 for
 * unlocked. Purchases, the refresh timer and queued refresh callbacks all work on the same
 * parallel plane and buy-state lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Brasavel;
using DuelX;

public class ShopSystem : MonoBehaviour
{
    static ShopSystem _instacne;
    static public ShopSystem instance {
        get {
            // Created lazily on first access as a new GameObject carrying this component.
            if (_instacne == null) _instacne = new GameObject("ShopSystem").AddComponent<ShopSystem>();
            return _instacne;
        }
    }

    /// <summary>
    /// Parallel to _isBuyStates: index i of each list describes the same shop slot.
    /// </summary>
    List<PlaneInfo> _planeInfos = new List<PlaneInfo>();
    List<bool> _isBuyStates = new List<bool>();
    bool _isLock = true;
    DateTime _lastRefreshTime;
    int _refreshCount;

    /// <summary>
    /// Callers waiting for the next refresh, combined as one multicast delegate. It is invoked and
    /// then cleared, so each callback runs once.
    /// </summary>
    EventCall refreshCallback;

    /// <summary>
    /// Expects a dictionary shaped as { "Shop": { ... } }. If the stored refresh time is at least
    /// ShopRefreshHoursTime hours old, it reads the replacement from Profile.ResetTodayShopData
    /// instead.
    /// </summary>
    public void InitLocalAndCloudData(Dictionary<string, object> shopDB)
    {
        if (_planeInfos.Count > 0) _planeInfos.Clear();
        
        Dictionary<string, object> shopData = shopDB["Shop"] as Dictionary<string, object>;

        _lastRefreshTime = Convert.ToDateTime(shopData["ShopLastRfrsTime"].ToString());

        TimeSpan deltaTime = DateTime.Now - _lastRefreshTime;
        // Counts whole hours only. For example, 1 day 3 h 59 min gives 3 + 24 = 27, and the
        // minutes are dropped. A span one day or more negative shows the time error but still
        // loads the stored data.
        if (deltaTime.Hours + (deltaTime.Days * 24) >= Content.ShopRefreshHoursTime)
        {
            shopData = (MsJson.Deserialize(Profile.instance.ResetTodayShopData()) as Dictionary<string, object>)["Shop"] as Dictionary<string, object>;
            _lastRefreshTime = Convert.ToDateTime(shopData["ShopLastRfrsTime"].ToString());
        }
        else
        {
            if (deltaTime.Days < 0)
            {
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgTimeError"), Color.white);
            }
        }

        // Local 0 means locked: 1 - 0 = 1 gives true, and 1 - 1 = 0 gives false. These values and
        // the ones below are unboxed as long, so the parsed numbers must be 64-bit integers.
        _isLock = (1 - (long)shopData["ShopLock"]) == 1;

        _refreshCount = (int)(long)shopData["ShopRfrshCount"];

        List<object> localPlanes = shopData["ShopPlaneList"] as List<object>;
        List<object> localIsBuyStates = shopData["ShopPlaneIsBuy"] as List<object>;
        
        _planeInfos.Clear();
        _isBuyStates.Clear();

        PlaneManager planeManager = PlaneManager.instance;
        // Buy states are read at the same index as the planes, so the stored buy list must be at
        // least as long as the plane list.
        for (int i = 0; i < localPlanes.Count; ++i)
        {
            _planeInfos.Add(planeManager.GetPlaneInfo((int)(long)localPlanes[i]));
            _isBuyStates.Add(((int)(long)localIsBuyStates[i]) == 0 ? false : true);
        }
    }

    /// <summary>
    /// Takes server data. Without ShopLastRfrsTime, it falls back to Profile's reset data.
    /// Otherwise the age is measured against the server time STIME rather than the device clock. An
    /// expired offer is reloaded from Profile. A current one takes each field from the server, and
    /// any missing field is seeded with a default that is written back under GAMEID.
    /// </summary>
    public void Init(Dictionary<string, object> json)
    {
        if (json.ContainsKey("ShopLastRfrsTime"))
        {
            _lastRefreshTime = Convert.ToDateTime(json["ShopLastRfrsTime"].ToString());

            TimeSpan deltaTime = Calculator.STimeStringToDateTime(json["STIME"].ToString()) - _lastRefreshTime;
            if (deltaTime.Hours + (deltaTime.Days * 24) >= Content.ShopRefreshHoursTime)
            {
                InitLocalAndCloudData(MsJson.Deserialize(Profile.instance.ResetTodayShopData()) as Dictionary<string, object>);
            }
            else
            {
                if (deltaTime.Days < 0)
                {
                    MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgTimeError"), Color.white);
                }
                else
                {
                    if (json.ContainsKey("ShopLock"))
                    {
                        // The server stores "0" for locked.
                        _isLock = ((json["ShopLock"].ToString() == "0") ? true : false);
                    }
                    else
                    {
                        _isLock = true;
                        // A missing server key is seeded with "0", which the remote reading treats
                        // as locked, matching the local flag.
                        JSONNetworkSystem.Instance.DataSet("ShopLock", "0", json["GAMEID"].ToString());
                    }

                    if (json.ContainsKey("ShopRfrshCount"))
                    {
                        _refreshCount = int.Parse(json["ShopRfrshCount"].ToString());
                    }
                    else
                    {
                        _refreshCount = 0;
                        JSONNetworkSystem.Instance.DataSet("ShopRfrshCount", "0", json["GAMEID"].ToString());
                    }

                    if (json.ContainsKey("ShopPlaneList"))
                    {
                        List<object> cloudPlanes = MsJson.Deserialize(json["ShopPlaneList"].ToString()) as List<object>;

                        PlaneManager planeManager = PlaneManager.instance;
                        _planeInfos.Clear();
                        for (int i = 0; i < cloudPlanes.Count; ++i)
                        {
                            _planeInfos.Add(planeManager.GetPlaneInfo(int.Parse(cloudPlanes[i].ToString())));
                        }
                    }
                    else
                    {
                        List<int> randKinds = new List<int>();
                        PlaneManager planeManager = PlaneManager.instance;
                        // Draws six distinct plane kinds that have a gold or jewel price above
                        // zero. A kind that is free or already chosen is redrawn, and the loop
                        // ends only once six such kinds are found.
                        for (int i = 0; i < 6; ++i)
                        {
                            int randKind = GetGearID();
                            PlaneInfo planeInfo = planeManager.GetPlaneInfo(randKind);
                            while ((planeInfo.goldPrice <= 0 && planeInfo.jewelPrice <= 0) || randKinds.Contains(planeInfo.planeKind))
                            {
                                randKind = GetGearID();
                                planeInfo = planeManager.GetPlaneInfo(randKind);
                            }

                            randKinds.Add(planeInfo.planeKind);
                        }
                        
                        _planeInfos.Clear();
                        for (int i = 0; i < randKinds.Count; ++i)
                        {
                            _planeInfos.Add(planeManager.GetPlaneInfo(randKinds[i]));
                        }

                        JSONNetworkSystem.Instance.DataSet("ShopPlaneList", MsJson.Serialize(randKinds), json["GAMEID"].ToString());
                    }

                    if (json.ContainsKey("ShopPlaneIsBuy"))
                    {
                        List<object> isBuys = MsJson.Deserialize(json["ShopPlaneIsBuy"].ToString()) as List<object>;

                        _isBuyStates.Clear();
                        for (int i = 0; i < isBuys.Count; ++i)
                        {
                            _isBuyStates.Add(isBuys[i].ToString() == "0" ? false : true);
                        }
                    }
                    else
                    {
                        // Six unbought slots, matching the six planes generated above.
                        _isBuyStates = new List<bool>() { false, false, false, false, false, false };
                        JSONNetworkSystem.Instance.DataSet("ShopPlaneIsBuy", MsJson.Serialize(new List<int>() { 0, 0, 0, 0, 0, 0 }), json["GAMEID"].ToString());
                    }
                }

                // Only runs when no reset happened, including after the time error. The expired
                // branch loads through InitLocalAndCloudData, which starts no coroutine.
                StartCoroutine(UpdateCallback(json));
            }

            ///////////////////////////////// 로컬 세이브 ///////////////////////////////
            Dictionary<string, object> profileJson = new Dictionary<string, object>();

            Dictionary<string, object> shopJson = new Dictionary<string, object>();

            // Writes the fields now held back to the profile in the shape InitLocalAndCloudData
            // reads. This runs on both the expired and the current branch.
            shopJson.Add("ShopLastRfrsTime", _lastRefreshTime.ToString("yyyy-MM-dd HH:mm:ss"));
            shopJson.Add("ShopLock", _isLock ? 0 : 1);
            shopJson.Add("ShopRfrshCount", _refreshCount);

            List<int> planeKinds = new List<int>();
            for(int i = 0; i < _planeInfos.Count; ++i)
            {
                planeKinds.Add(_planeInfos[i].planeKind);
            }

            shopJson.Add("ShopPlaneList", planeKinds);

            // Six slots are always written, so _isBuyStates must hold at least six entries or the
            // indexing throws.
            List<int> isBuyLocal = new List<int>() { 0, 0, 0, 0, 0, 0 };
            for (int i = 0; i < isBuyLocal.Count; ++i)
            {
                // Buy states are written locally as 1 for bought, as InitLocalAndCloudData reads
                // them back.
                isBuyLocal[i] = _isBuyStates[i] ? 1 : 0;
            }
            shopJson.Add("ShopPlaneIsBuy", isBuyLocal);
            profileJson.Add("Shop", shopJson);

            Profile.instance.ShopData = MsJson.Serialize(profileJson);
            /////////////////////////////////////////////////////////////////////////////
        }
        else
        {
            InitLocalAndCloudData(MsJson.Deserialize(Profile.instance.ResetTodayShopData()) as Dictionary<string, object>);
        }
    }

    int GetGearID()
    {
        // 1~110
        return UnityEngine.Random.Range(1, 111);
    }

    public List<PlaneInfo> planeInfos {
        get {
            return _planeInfos;
        }
    }

    public List<bool> isBuyStates {
        get {
            return _isBuyStates;
        }
    }

    public bool isLock {
        get {
            return _isLock;
        }
        // Setting the lock also saves it to the profile, with 0 for locked.
        set {
            _isLock = value;
            Profile.instance.SetShopData("ShopLock", _isLock ? 0 : 1);
        }
    }

    /// <summary>
    /// Adds a copy of the plane to the inventory and counts one shop purchase for the daily
    /// mission. It spends the price for the chosen currency and marks the plane bought in the
    /// profile and in the slot with the same plane kind. Then it calls back.
    /// </summary>
    public void BuyRequest(PlaneInfo planeInfo, MoneyKind moneyKind, EventCall callback)
    {
        DailyMissionSystem.instance.dailyMission.AddBuyShopGear(1);
        PlaneInventory.instance.AddPlane(new PlaneInfo(planeInfo));
        
        if (moneyKind == MoneyKind.Gold)
        {
            MoneySystem.instance.ConsumeMoney(moneyKind, planeInfo.goldPrice);
        }
        else
        {
            MoneySystem.instance.ConsumeMoney(moneyKind, planeInfo.jewelPrice);
        }

        Profile.instance.SetBuyStatePlane(planeInfo.planeKind, true);
        
        // Only the first slot with that kind is marked, which covers every slot because generated
        // offers hold distinct kinds.
        for(int i = 0; i < _planeInfos.Count; ++i)
        {
            if(_planeInfos[i].planeKind == planeInfo.planeKind)
            {
                _isBuyStates[i] = true;
                break;
            }
        }

        callback();
    }

    public int refreshCount {
        get {
            return _refreshCount;
        }
    }

    public DateTime lastRefreshTime {
        get {
            return _lastRefreshTime;
        }
    }

    /// <summary>
    /// Shop._MainController.Start() 에서 네트워크로 받아온 마지막 새로고침 시간으로 초기화한다.
    /// </summary>
    /// <param name="json"></param>
    void ResultDataGetShopLastRefreshTimeToInit(Dictionary<string, object> json)
    {
        // On success it reads the refresh time from AppDataPrivate and checks its age against
        // STIME. If the offer is still current, it sends four separate DataGet requests. Their
        // handlers below fill the lock, the count, the plane list and the buy states one by one.
        if(json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white);
            return;
        }

        if((bool)json["RET"])
        {
            _lastRefreshTime = Convert.ToDateTime(((Dictionary<string, object>)json["AppDataPrivate"])["ShopLastRfrsTime"].ToString());
            
            TimeSpan deltaTime = Calculator.STimeStringToDateTime(json["STIME"].ToString()) - _lastRefreshTime;
            if (deltaTime.Hours + (deltaTime.Days * 24) >= Content.ShopRefreshHoursTime)
            {
                InitLocalAndCloudData(MsJson.Deserialize(Profile.instance.ResetTodayShopData()) as Dictionary<string, object>);
            }
            else
            {
                if (deltaTime.Days < 0)
                {
                    MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgTimeError"), Color.white);
                }
                else
                {
                    string gameID = json["GAMEID"].ToString();

                    JSONNetworkSystem.Instance.DataGet("ShopLock", gameID, false, ResultDataGetShopLock);
                    JSONNetworkSystem.Instance.DataGet("ShopRfrshCount", gameID, false, ResultDataGetRefreshCount);
                    JSONNetworkSystem.Instance.DataGet("ShopPlaneList", gameID, false, ResultDataGetPlaneList);
                    JSONNetworkSystem.Instance.DataGet("ShopPlaneIsBuy", gameID, false, ResultDataGetBuyList);
                }

                StartCoroutine(UpdateCallback(json));
            }
        }
        else
        {
            // For result code -105 it falls back to Profile's reset data. Any other failure leaves
            // the state unchanged.
            if(json["RCODE"].ToString() == "-105")
            {
                InitLocalAndCloudData(MsJson.Deserialize(Profile.instance.ResetTodayShopData()) as Dictionary<string, object>);
            }
        }
    }

    /// <summary>
    /// Ages the offer by the device clock. A passed callback joins refreshCallback, which is
    /// invoked once at the end together with any callbacks already queued. When the offer has
    /// expired it is reloaded, and an active Shop state redraws its slots. The Shop timer is then
    /// set to the last refresh plus ShopRefreshHoursTime.
    /// </summary>
    public void CheckToResetTodayPlanes(EventCall callback = null)
    {
        if(callback != null)
            refreshCallback += callback;
        
        TimeSpan deltaTime = DateTime.Now - _lastRefreshTime;
        if (deltaTime.Hours + (deltaTime.Days * 24) >= Content.ShopRefreshHoursTime)
        {
            InitLocalAndCloudData(MsJson.Deserialize(Profile.instance.ResetTodayShopData()) as Dictionary<string, object>);
            if(StateBase.gameState == GameState.Shop) ((Shop) StateBase.currentState).SetGearSlot();
        }

        if (StateBase.gameState == GameState.Shop) ((Shop)StateBase.currentState).SetRefreshTimeAndGUI(_lastRefreshTime.AddHours(Content.ShopRefreshHoursTime));
        if(refreshCallback != null){
            refreshCallback();
            refreshCallback = null;
        }
    }

    /// <summary>
    /// Regenerates the offer from server time. It aligns the refresh time, locks the shop, zeroes
    /// the count and draws six new unbought planes. Each field is pushed to the server under
    /// GAMEID, then saved locally, and the coroutine updates the timer and callbacks.
    /// </summary>
    void ResetTodayShopData(Dictionary<string, object> json)
    {
        DateTime serverTime = Calculator.STimeStringToDateTime(json["STIME"].ToString());
        // Integer division rounds the hour down to a multiple of the refresh period. For example,
        // a period of 6 and a server time of 14:37 gives 12:00:00 of the same day.
        _lastRefreshTime = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, serverTime.Hour / Content.ShopRefreshHoursTime * Content.ShopRefreshHoursTime, 0, 0);

        JSONNetworkSystem.Instance.DataSet("ShopLastRfrsTime", _lastRefreshTime.ToString("yyyy-MM-dd HH:mm:ss"), json["GAMEID"].ToString());

        _isLock = true;
        // The server gets "0" while the local flag is locked, the same encoding as the local
        // save.
        JSONNetworkSystem.Instance.DataSet("ShopLock", "0", json["GAMEID"].ToString());

        _refreshCount = 0;
        JSONNetworkSystem.Instance.DataSet("ShopRfrshCount", "0", json["GAMEID"].ToString());

        List<int> randKinds = new List<int>();
        PlaneManager planeManager = PlaneManager.instance;
        for (int i = 0; i < 6; ++i)
        {
            int randKind = GetGearID();
            PlaneInfo planeInfo = planeManager.GetPlaneInfo(randKind);
            // Same distinct, priced draw as in Init: free or repeated kinds are redrawn until six
            // are found.
            while ((planeInfo.goldPrice <= 0 && planeInfo.jewelPrice <= 0) || randKinds.Contains(planeInfo.planeKind))
            {
                randKind = GetGearID();
                planeInfo = planeManager.GetPlaneInfo(randKind);
            }

            randKinds.Add(planeInfo.planeKind);
        }

        _planeInfos.Clear();
        _isBuyStates.Clear();
        for(int i = 0; i < randKinds.Count; ++i)
        {
            _planeInfos.Add(planeManager.GetPlaneInfo(randKinds[i]));
            _isBuyStates.Add(false);
        }

        JSONNetworkSystem.Instance.DataSet("ShopPlaneList", MsJson.Serialize(randKinds), json["GAMEID"].ToString());
        JSONNetworkSystem.Instance.DataSet("ShopPlaneIsBuy", MsJson.Serialize(new List<int>() { 0, 0, 0, 0, 0, 0 }), json["GAMEID"].ToString());

        ///////////////////////////////// 로컬 세이브 ///////////////////////////////
        Dictionary<string, object> profileJson = new Dictionary<string, object>();

        Dictionary<string, object> shopJson = new Dictionary<string, object>();

        shopJson.Add("ShopLastRfrsTime", _lastRefreshTime.ToString("yyyy-MM-dd HH:mm:ss"));
        shopJson.Add("ShopLock", _isLock ? 0 : 1);
        shopJson.Add("ShopRfrshCount", _refreshCount);
        shopJson.Add("ShopPlaneList", randKinds);

        List<int> isBuyLocal = new List<int>() { 0, 0, 0, 0, 0, 0 };
        for (int i = 0; i < isBuyLocal.Count; ++i)
        {
            isBuyLocal[i] = _isBuyStates[i] ? 1 : 0;
        }
        shopJson.Add("ShopPlaneIsBuy", isBuyLocal);
        profileJson.Add("Shop", shopJson);

        Profile.instance.ShopData = MsJson.Serialize(profileJson);
        /////////////////////////////////////////////////////////////////////////////

        StartCoroutine(UpdateCallback(json));
    }

    IEnumerator UpdateCallback(Dictionary<string, object> json)
    {
        // Waits until no loading message is counted. It then waits one more frame before updating
        // the timer and another before firing callbacks.
        while(MessageBox.instance.loadingCount > 0)
        {
            yield return null;
        }

        yield return null;
        // Adds device time minus STIME, so the deadline computed in server time is shown on the
        // device clock. For example, a device 5 minutes ahead of the server moves the deadline 5
        // minutes later.
        if (StateBase.gameState == GameState.Shop) ((Shop)StateBase.currentState).SetRefreshTimeAndGUI(_lastRefreshTime.AddHours(Content.ShopRefreshHoursTime) + (DateTime.Now - Calculator.STimeStringToDateTime(json["STIME"].ToString())));

        yield return null;
        if(refreshCallback != null){
            refreshCallback();
            refreshCallback = null;
        }
    }

    /// <summary>
    /// Shop._MainController.Start() 에서 네트워크로 받아온 락 정보로 초기화한다.
    /// </summary>
    /// <param name="json"></param>
    void ResultDataGetShopLock(Dictionary<string, object> json)
    {
        if(json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white);
            return;
        }

        // On success, server "0" means locked. For result code -105, the shop is locked and "0" is
        // written back.
        if((bool)json["RET"])
        {
            _isLock = ((((Dictionary<string, object>)json["AppDataPrivate"])["ShopLock"].ToString() == "0") ? true : false);
        }
        else
        {
            if (json["RCODE"].ToString() == "-105")
            {
                _isLock = true;
                JSONNetworkSystem.Instance.DataSet("ShopLock", "0", json["GAMEID"].ToString());
            }
        }
    }

    /// <summary>
    /// Shop._MainController.Start() 에서 네트워크로 받아온 정보로 리프레시 카운트를 초기화한다.
    /// </summary>
    /// <param name="json"></param>
    void ResultDataGetRefreshCount(Dictionary<string, object> json)
    {
        if(json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white);
            return;
        }

        if((bool)json["RET"])
        {
            // The server value arrives as a string and is parsed. Result code -105 instead resets
            // the count to 0 on both sides.
            _refreshCount = int.Parse(((Dictionary<string, object>)json["AppDataPrivate"])["ShopRfrshCount"].ToString());
        }
        else
        {
            if(json["RCODE"].ToString() == "-105")
            {
                _refreshCount = 0;
                JSONNetworkSystem.Instance.DataSet("ShopRfrshCount", "0", json["GAMEID"].ToString());
            }
        }
    }

    /// <summary>
    /// Shop._MainController.Start() 에서 네트워크로 받아온 정보로 플레인리스트를 초기화한다.
    /// </summary>
    /// <param name="json"></param>
    void ResultDataGetPlaneList(Dictionary<string, object> json)
    {
        if(json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white);
            return;
        }

        if((bool)json["RET"])
        {
            // The plane list is stored on the server as a serialized JSON string, so it is
            // deserialized again before the kinds are parsed.
            List<object> cloudPlanes = MsJson.Deserialize(((Dictionary<string, object>)json["AppDataPrivate"])["ShopPlaneList"].ToString()) as List<object>;

            PlaneManager planeManager = PlaneManager.instance;
            _planeInfos.Clear();
            for(int i = 0; i < cloudPlanes.Count; ++i)
            {
                _planeInfos.Add(planeManager.GetPlaneInfo(int.Parse(cloudPlanes[i].ToString())));
            }
        }
        else
        {
            // Unlike the other handlers, any failed result draws six new priced, distinct planes
            // and writes them to the server. _isBuyStates is left as it is.
            List<int> randKinds = new List<int>();
            PlaneManager planeManager = PlaneManager.instance;
            for (int i = 0; i < 6; ++i)
            {
                int randKind = GetGearID();
                PlaneInfo planeInfo = planeManager.GetPlaneInfo(randKind);
                while ((planeInfo.goldPrice <= 0 && planeInfo.jewelPrice <= 0) || randKinds.Contains(planeInfo.planeKind))
                {
                    randKind = GetGearID();
                    planeInfo = planeManager.GetPlaneInfo(randKind);
                }

                randKinds.Add(planeInfo.planeKind);
            }
            
            _planeInfos.Clear();
            for (int i = 0; i < randKinds.Count; ++i)
            {
                _planeInfos.Add(planeManager.GetPlaneInfo(randKinds[i]));
            }

            JSONNetworkSystem.Instance.DataSet("ShopPlaneList", MsJson.Serialize(randKinds), json["GAMEID"].ToString());
        }
    }
    
    /// <summary>
    /// Shop._MainController.Start() 에서 네트워크로 받아온 정보로 구입여부를 초기화한다.
    /// </summary>
    /// <param name="json"></param>
    void ResultDataGetBuyList(Dictionary<string, object> json)
    {
        if(json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white);
            return;
        }

        if((bool)json["RET"])
        {
            // Like the plane list, the buy states arrive as a serialized string, and "0" means not
            // bought.
            List<object> isBuys = MsJson.Deserialize(((Dictionary<string, object>)json["AppDataPrivate"])["ShopPlaneIsBuy"].ToString()) as List<object>;

            _isBuyStates.Clear();
            for (int i = 0; i < isBuys.Count; ++i)
            {
                _isBuyStates.Add(isBuys[i].ToString() == "0" ? false : true);
            }
        }
        else
        {
            if (json["RCODE"].ToString() == "-105")
            {
                // Replaces the list object rather than clearing it, so a reference taken earlier
                // through isBuyStates keeps the old entries.
                _isBuyStates = new List<bool>() { false, false, false, false, false, false };
                JSONNetworkSystem.Instance.DataSet("ShopPlaneIsBuy", MsJson.Serialize(new List<int>() { 0, 0, 0, 0, 0, 0 }), json["GAMEID"].ToString());
            }
        }
    }

    public void Refresh()
    {
        // Reloads through InitLocalAndCloudData, so the six-hour and clock-error checks run again on
        // the refreshed data.
        InitLocalAndCloudData(MsJson.Deserialize(Profile.instance.RefreshShopPlane()) as Dictionary<string, object>);
    }
}
