/*
 * Fetches, assembles and submits scenario leaderboard data over JSON requests, as a lazily created
 * singleton component. Each public request stores a caller callback, points a static EventFunction
 * slot at the matching private handler and then sends the request. Handlers parse the reply, often
 * chain another request, and finally call the stored callback. The global board is built in up to
 * three steps (top section, own rank, a further section) into the shared _rankers list, and friend
 * boards are gathered in batches by a coroutine. The reward check compares last period's score
 * with a stored reward score; Ranker holds one parsed entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Brasavel;

public class RankingSystem : MonoBehaviour {

    /// <summary>
    /// Backing field for instance; it is filled on the first access to that property.
    /// </summary>
    private static RankingSystem _instance;
    /// <summary>
    /// Entries collected for the current board request; the get methods clear it and the response
    /// handlers append to it before handing it to callbackList.
    /// </summary>
    private List<Ranker> _rankers = new List<Ranker>();

    /// <summary>
    /// Set by Init from the STRKCount value and raised by one in GetRewardToSetScore;
    /// UpdateScenarioScore sends it with each score.
    /// </summary>
    private int _topRankCount;
    public int topRankCount
    {
        get
        {
            return _topRankCount;
        }
    }

    //토너먼트 데이터
    private DateTime _seasonStartDay = new DateTime(2017, 9, 21);
    /// <summary>
    /// Computed by SetFinishSeasionDay from a server time; it stays the default DateTime until a
    /// handler that calls that method has run.
    /// </summary>
    private DateTime _finishSeasonDay;
    public DateTime finishSeasonDay
    {
        get
        {
            return _finishSeasonDay;
        }
    }
    //14일
    private int _seasonCycleDay = 14;


    /// <summary>
    /// Creates a new GameObject carrying this component on first use, so the first caller gets a
    /// live instance even when none exists in the scene.
    /// </summary>
    public static RankingSystem instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("RankingSystem").AddComponent<RankingSystem>();
            }
            return _instance;
        }
    }


    /// <summary>
    /// Parses the string form of STRKCount; when the key is absent the count is reset to 0, and a
    /// non-numeric value makes int.Parse throw.
    /// </summary>
    public void Init(Dictionary<string, object> json)
    {
        object tempValue;

        if (json.TryGetValue("STRKCount", out tempValue))
        {
            _topRankCount = int.Parse(tempValue.ToString());
        }
        else
        {
            _topRankCount = 0;
        }
    }

    /// <summary>
    /// Empties the shared list without touching the own rank or the stored callback.
    /// </summary>
    public void InitRanker()
    {
        _rankers.Clear();
    }

    //임시 저장용( 토너먼트)
    public RankingList callbackList;
    /// <summary>
    /// Own position on the global board, or -1 until a reply supplies one; GetAllRanking resets it
    /// before each request.
    /// </summary>
    private int _myRanking;

    /// <summary>
    /// Starts the global board chain: clears the list, resets the own rank, keeps the callback and
    /// asks for the first section with the arguments 1 and 10.
    /// </summary>
    public void GetAllRanking(RankingList callback)
    {
        _myRanking = -1;
        _rankers.Clear();

        callbackList = callback;

        // The handler slot must be set before sending, because the reply is dispatched through it;
        // any later request that sets the same slot replaces this handler.
        EventFunction.RankingGetSession = ResultRankingGetSection;
        JSONNetworkSystem.Instance.RankingGetSection(Profile.instance.localID, "SCENARIOBoard", 1, 10, 0, null);

    }


    /// <summary>
    /// Handles the first section; on a null reply or a false RET it shows the network error and
    /// stops, so callbackList is not called on that path.
    /// </summary>
    private void ResultRankingGetSection(Dictionary<string, object> json)
    {
        if (json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            return;
        }

        if (!(bool)json["RET"])
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            return;
        }

        // A successful reply must carry STIME, which is used to recompute finishSeasonDay.
        SetFinishSeasionDay(Calculator.STimeStringToDateTime(json["STIME"].ToString()));

        if (json.ContainsKey("RANKING"))
        {
            Dictionary<string, object> tempDic = json["RANKING"] as Dictionary<string, object>;

            // Looks up the keys "1" through the entry count, so the entries must be keyed by
            // consecutive numbers from 1; each key number becomes that entry's boardRank.
            for (int i = 1; i <= tempDic.Count; i++)
            {
                string key = i.ToString();
                Dictionary<string, object> rankOne = tempDic[key] as Dictionary<string, object>;
                string info = rankOne["Info"].ToString();
                Dictionary<string, object> rankInfos = MsJson.Deserialize(info) as Dictionary<string, object>;

                int topCount = 0;
                if(rankInfos.ContainsKey("STRKCount"))
                {
                    topCount = int.Parse(rankInfos["STRKCount"].ToString());
                }
                // Score arrives as a long and is narrowed to int; STRKCount inside the Info JSON
                // is optional and defaults to 0.
                _rankers.Add(new Ranker(i, rankInfos["NickName"].ToString(), (int)(long)rankOne["Score"], rankInfos["FBUID"].ToString(), topCount));
            }

            // With entries present, the own rank is fetched next; the callback fires only at the
            // end of that chain.
            EventFunction.RankingGetMy = ResultRankingGetMy;
            JSONNetworkSystem.Instance.RankingGetMy(Profile.instance.localID, "SCENARIOBoard", 0, 1, 0, null);
        }
        else
        {
            // With no RANKING key, the empty list and -1 go straight to the callback.
            callbackList(_rankers, _myRanking);
        }
    }

    /// <summary>
    /// Works out the days left in the current 14-day cycle and adds the offset between the local
    /// clock and the server time. Example: a server time 30 days after the season start gives 30 %
    /// 14 = 2, so the end is now plus 14 - 1 - 2 = 11 days; if the local clock is 5 minutes ahead
    /// of stime, another 5 minutes is added.
    /// </summary>
    private void SetFinishSeasionDay(DateTime stime)
    {
        TimeSpan gap = stime - _seasonStartDay;
        int d = gap.Days % _seasonCycleDay;

        _finishSeasonDay = DateTime.Now.AddDays(_seasonCycleDay - 1 - d);

        TimeSpan timeGap = DateTime.Now - stime;
        _finishSeasonDay = _finishSeasonDay + timeGap;
    }

    /// <summary>
    /// Handles the own-rank reply and picks the further section to request; apart from the error
    /// branches, every path ends in ResultRankingGetSectionLastDataAdd or in a direct callback.
    /// </summary>
    private void ResultRankingGetMy(Dictionary<string, object> json)
    {
        if (json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            return;
        }
        if (!(bool)json["RET"])
        {
            // RCODE -120 is handled as no record for this player (per the comment below): the own
            // rank stays -1 and the section with 11 and 20 is still requested.
            if (json["RCODE"].ToString() == "-120")
            {
                // 기록 없음
                EventFunction.RankingGetSession = ResultRankingGetSectionLastDataAdd;
                JSONNetworkSystem.Instance.RankingGetSection(
                    Profile.instance.localID, "SCENARIOBoard", 11, 20, 0, null);
            }
            else
            {
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            }
            return;
        }

        if (json.ContainsKey("MRANK"))
        {
            _myRanking = (int)(long)json["MRANK"];

            // Near the top, a block starting at 11 is requested whose size grows with the own
            // rank, rounded up to a multiple of 10 and at least 30. Example: rank 8 gives 23,
            // rounded to 30, so 11 and 20 are passed; rank 20 gives 35, rounded to 40, so 11 and
            // 30 are passed.
            if (_myRanking < 27)
            {
                int requestCount = _myRanking + 15;
                int remainder = requestCount % 10;
                if (remainder > 0)
                {
                    requestCount = requestCount + 10 - remainder;
                }

                if (requestCount < 30)
                {
                    requestCount = 30;
                }

                EventFunction.RankingGetSession = ResultRankingGetSectionLastDataAdd;
                JSONNetworkSystem.Instance.RankingGetSection(
                    Profile.instance.localID, "SCENARIOBoard", 11, requestCount - 10, 0, null);
            }
            else
            {
                // Farther down, a null entry is appended after the top entries before the section
                // around the own rank (rank minus 15, with 30) is added, so any consumer of the
                // list must expect a null element. Example: rank 40 passes 25 and 30.
                _rankers.Add(null);

                // 30명(마지막) 데이터 넣으라고
                EventFunction.RankingGetSession = ResultRankingGetSectionLastDataAdd;
                JSONNetworkSystem.Instance.RankingGetSection(
                    Profile.instance.localID, "SCENARIOBoard", _myRanking - 15, 30, 0, null);
            }
        }
        else
        {
            // Without MRANK, the next section is only requested when the first one came back with
            // at least 10 entries.
            if (_rankers.Count >= 10)
            {
                EventFunction.RankingGetSession = ResultRankingGetSectionLastDataAdd;
                JSONNetworkSystem.Instance.RankingGetSection(
                    Profile.instance.localID, "SCENARIOBoard", 11, 20, 0, null);
            }
            else
            {
                callbackList(_rankers, _myRanking);
            }
        }
    }

    /// <summary>
    /// Appends a further section to _rankers and finishes the chain by calling callbackList, even
    /// when the reply has no RANKING key; error replies stop without a callback.
    /// </summary>
    private void ResultRankingGetSectionLastDataAdd(Dictionary<string, object> json)
    {
        if (json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            return;
        }
        
        if (!(bool)json["RET"])
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            return;
        }

        if (json.ContainsKey("RANKING"))
        {
            Dictionary<string, object> tempDic = json["RANKING"] as Dictionary<string, object>;
            Dictionary<string, object>.KeyCollection keys = tempDic.Keys;

            List<Ranker> tempRankers = new List<Ranker>();

            // Keys are read in dictionary order and each one is parsed as the entry's boardRank,
            // so every key must be numeric.
            foreach (string key in keys)
            {
                Dictionary<string, object> result = tempDic[key] as Dictionary<string, object>;
                string info = result["Info"].ToString();
                Dictionary<string, object> rankInfos = MsJson.Deserialize(info) as Dictionary<string, object>;


                int topCount = 0;
                if (rankInfos.ContainsKey("STRKCount"))
                {
                    topCount = int.Parse(rankInfos["STRKCount"].ToString());
                }
                tempRankers.Add(new Ranker(int.Parse(key), rankInfos["NickName"].ToString(), (int)(long)result["Score"], rankInfos["FBUID"].ToString(), topCount));
            }


            //2018-04-03 서버 운영 로직 문의 - 중복된 Ranking Key를 갖고 있을 수 있음
            for (int asc = tempRankers.Count-1; asc > 0; asc--)
            {
                // Bubble sort by boardRank ascending; it swaps only on a strict greater-than, so
                // entries sharing a rank keep their relative order, which matters because the
                // server may send repeated rank keys.
                for (int i = 0; i < asc; i++)
                {
                    if (tempRankers[i].boardRank > tempRankers[i + 1].boardRank)
                    {
                        Ranker temp = tempRankers[i];
                        tempRankers[i] = tempRankers[i + 1];
                        tempRankers[i + 1] = temp;
                    }
                }
            }

            // The sorted block goes after whatever the list already holds, such as the top 10 and
            // possibly the null marker.
            for (int i = 0; i < tempRankers.Count; i++)
            {
                _rankers.Add(tempRankers[i]);
            }
            tempRankers.Clear();
        }

        callbackList(_rankers, _myRanking);
    }

    /// <summary>
    /// Starts the friend board: guest accounts get only their own entry, while other accounts run
    /// the batched coroutine.
    /// </summary>
    public void GetFriendsRanking(RankingList callback)
    {
        _rankers.Clear();

        //Info의 FUID가
        callbackList = callback; 

        if(Profile.instance.accountType == AccountType.GUEST)
        {
            List<object> requestProfice = new List<object>();

            EventFunction.RankingGetMy = ResultRankingGetMyGuestFriendRanking;
            JSONNetworkSystem.Instance.RankingGetMy(Profile.instance.localID, "SCENARIOBoard", 0, 1, 0, null);
        }
        else
        {
            StartCoroutine(RequestFriendsRanking());
        }
    }

    
    /// <summary>
    /// Sends the player's own SNS id first, then the friends' ids with the same SNS type, in
    /// batches; each batch reply appends to _rankers through ResultRankingGetSessionFriend, and
    /// after all replies are in, the list is sorted and ranked.
    /// </summary>
    IEnumerator<WaitForSeconds> RequestFriendsRanking()
    {
        List<object> requestProfice = new List<object>();
        int friendCount = 0;
        string snsType = Profile.instance.accountType.ToString();
        
        //나부터 넣는다
        requestProfice.Add(new Dictionary<string, object>
        {{"SNSAccount", FacebookSystem.facebook.profile.id}
            ,{"SNSType", snsType}});

        
        List<FacebookProfile> friends = FacebookSystem.facebook.friends;
        for (int i = 0; i < friends.Count; i++)
        {
            //친구 갯수 세고
            friendCount++;

            //요청 데이터 추가
            //SNSAccount에 친구 FB_ID 넣으시면 됩니다.
            //SNSType은 로그인 타입 명시하시면 되요.. 계정 하나에 여러게 타입 인식 할 수 있어서..
            requestProfice.Add(new Dictionary<string, object>
            {{"SNSAccount", friends[i].id}
                ,{"SNSType", snsType}});

            // A batch is sent and cleared once it reaches 49 entries, so no request carries more.
            // Example: 100 friends plus the own id go out as batches of 49, 49 and 3.
            if (requestProfice.Count >= 49)
            {
                //50개 이상이면 끊자.. 넘기면 에러난다.

                EventFunction.RankingGetSessionFriend = ResultRankingGetSessionFriend;
                JSONNetworkSystem.Instance.RankingGetSectionFriend(Profile.instance.localID, MsJson.Serialize(requestProfice), "SCENARIOBoard", 0, 1, 0, null);

                requestProfice.Clear();
            }
        }

        //나머지가 있으면 다시 보냄
        if (requestProfice.Count > 0)
        {
            friendCount = friendCount + requestProfice.Count;

            EventFunction.RankingGetSessionFriend = ResultRankingGetSessionFriend;
            JSONNetworkSystem.Instance.RankingGetSectionFriend(Profile.instance.localID, MsJson.Serialize(requestProfice), "SCENARIOBoard", 0, 1, 0, null);
        }

        // Polls every 0.2 seconds while MessageBox reports pending loads; this is how the
        // coroutine waits for the batch replies before sorting.
        while (MessageBox.instance.loadingCount > 0)
        {
            MessageBox.instance.PlayLoadingBox(true);
            yield return new WaitForSeconds(0.2f);
            MessageBox.instance.PlayLoadingBox(false);
        }

        // Sorted by score from high to low with SortScore; List.Sort is not stable, so the order
        // among equal scores is not fixed.
        _rankers.Sort(SortScore);

        // Rank is rewritten to the 1-based sorted position, and the own rank comes from the entry
        // whose snsID matches the player's SNS profile id.
        for(int i=0;i<_rankers.Count;i++)
        {
            _rankers[i].rank = i + 1;
            if(_rankers[i].snsID == FacebookSystem.facebook.profile.id)
            {
                _myRanking = _rankers[i].rank;
            }
        }

        callbackList(_rankers, _myRanking);

    }

    /// <summary>
    /// Runs once per batch; it only appends entries and never calls callbackList, because the
    /// coroutine does that after all batches.
    /// </summary>
    private void ResultRankingGetSessionFriend(Dictionary<string, object> json)
    {
        if (json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            return;
        }
        
        if (!(bool)json["RET"])
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError") + "\n" + json["RCODE"], Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            return;
        }

        
        SetFinishSeasionDay(Calculator.STimeStringToDateTime(json["STIME"].ToString()));


        if (json.ContainsKey("FRIENDRANK"))
        {
            List<object> resultDic = json["FRIENDRANK"] as List<object>;

            for (int i = 0; i < resultDic.Count; i++)
            {
                Dictionary<string, object> result = resultDic [i] as Dictionary<string, object>;
                string info = result["Info"].ToString();
                Dictionary<string, object> rankInfos = MsJson.Deserialize(info) as Dictionary<string, object>;

                int topCount = 0;
                if(rankInfos.ContainsKey("STRKCount"))
                {
                    topCount = int.Parse(rankInfos["STRKCount"].ToString());
                }
                // Here boardRank is the position within this batch and snsID comes from SNSAccount
                // rather than from FBUID in Info; the coroutine later overwrites rank.
                _rankers.Add(new Ranker(i, rankInfos["NickName"].ToString(), (int)(long)result["Score"], result["SNSAccount"].ToString(), topCount));
            }
        }

    }

    //Guest- 서버 반영 불가로.. 예외처리.
    private void ResultRankingGetMyGuestFriendRanking(Dictionary<string, object> json)
    {
        if (json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            return;
        }
        if (!(bool)json["RET"])
        {
            if (json["RCODE"].ToString() == "-120")
            {
                // 기록 없음
            }
            else
            {
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            }
            return;
        }

        SetFinishSeasionDay(Calculator.STimeStringToDateTime(json["STIME"].ToString()));

        if (json.ContainsKey("RANKING"))
        {
            List<object> resultsDic = json["RANKING"] as List<object>;

            // Only the first RANKING entry is used; it becomes a one-entry board, and 1 is
            // reported as the own rank. On RCODE -120, other failures or a reply without RANKING,
            // the callback is not called.
            Dictionary<string, object> result = resultsDic[0] as Dictionary<string, object>;
            string info = result["Info"].ToString();
            Dictionary<string, object> rankInfos = MsJson.Deserialize(info) as Dictionary<string, object>;
            int topCount = 0;
            if (rankInfos.ContainsKey("STRKCount"))
            {
                topCount = int.Parse(rankInfos["STRKCount"].ToString());
            }
            _rankers.Add(new Ranker(1, rankInfos["NickName"].ToString(), (int)(long)result["Score"], rankInfos["FBUID"].ToString(), topCount));

            callbackList(_rankers, 1);
        }
    }



    /// <summary>
    /// Requests the player at the given season rank; the reply handler turns that player's
    /// CrtGearIF data into plane info for the callback.
    /// </summary>
    public void GetPlayerData(int ranking, EventPlaneInfoResult callback)
    {
        callbackPlaneInfo = callback;

        EventFunction.MatchingSearchUser = ResultMatchingUserData;
        JSONNetworkSystem.Instance.MatchingSearchUser(Profile.instance.localID, "SCENARIOBoard", MatchSearch.SEASON_RANK, ranking, 0 ,0, null);

    }

    private void ResultMatchingUserData(Dictionary<string, object> json)
    {
        if (json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            return;
        }
        
        if (!(bool)json["RET"])
        {
            if (json["RCODE"].ToString() == "-120")
            {
                // 기록 없음
            }
            else
            {
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            }
            return;
        }

        if (json.ContainsKey("TPUADATA"))
        {
            Dictionary<string, object> planeDic = json["TPUADATA"] as Dictionary<string, object>;

            // CrtGearIF holds a JSON string that is deserialized a second time before
            // PlaneInventory converts it; with no TPUADATA key the callback is not called.
            string planePlaneInfo = planeDic["CrtGearIF"].ToString();
            Dictionary<string, object> wrapData = MsJson.Deserialize(planePlaneInfo) as Dictionary<string, object>;

            callbackPlaneInfo(PlaneInventory.instance.JsonToPlaneInfo(wrapData));
        }
    }
        

    /// <summary>
    /// Works like GetPlayerData but looks the player up by SNS id and account type; both methods
    /// share callbackPlaneInfo, so a second request made before the first reply replaces the
    /// callback.
    /// </summary>
    public void GetFriendPlayerData(string snsID, AccountType accountType, EventPlaneInfoResult callback)
    {
        callbackPlaneInfo = callback;
        EventFunction.AccountGetDataFriend = ResultAccountGetDataFriend;
        JSONNetworkSystem.Instance.AccountGetDatFriend(Profile.instance.localID, snsID, accountType, null);

    }

    private void ResultAccountGetDataFriend(Dictionary<string, object> json)
    {
        if (json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            return;
        }
        
        if (!(bool)json["RET"])
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            return;
        }

        if (json.ContainsKey("FRIENDINFO"))
        {
            List<object> planeDic = json["FRIENDINFO"] as List<object>;
            // Only the first FRIENDINFO element is read, and its AppData must contain CrtGearIF.
            Dictionary<string, object> appdata = (planeDic[0] as Dictionary<string, object>)["AppData"] as Dictionary<string, object>;

            string planePlaneInfo = appdata["CrtGearIF"].ToString();
            Dictionary<string, object> wrapData = MsJson.Deserialize(planePlaneInfo) as Dictionary<string, object>;

            callbackPlaneInfo(PlaneInventory.instance.JsonToPlaneInfo(wrapData));
        }
    }





    /// <summary>
    /// Receives the previous-period rank and score; -1 for both means no data or an error, and 0
    /// for both means the reward was already taken.
    /// </summary>
    public delegate void RankingRewardResult(int ranking, int score);

    RankingRewardResult getRankingRewardData;

    /// <summary>
    /// State kept between the reward-check handlers and GetRewardToSetScore: the stored reward
    /// score, plus the previous rank and score.
    /// </summary>
    private int _rewardScore;
    int _beforeScore;
    int _beforeRank;

    /// <summary>
    /// Asks for the own rank with a last argument of 1 instead of the 0 used elsewhere, then
    /// compares the reply with the stored reward score.
    /// </summary>
    public void CheckRankingReward(RankingRewardResult callback)
    {
        getRankingRewardData = callback;
        EventFunction.RankingGetMy = ResultGetBeforeRanking;
        JSONNetworkSystem.Instance.RankingGetMy(Profile.instance.localID, "SCENARIOBoard", 0, 1, 1, null);
    }

    private void ResultGetBeforeRanking(Dictionary<string, object> json)
    {
        if (json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            return;
        }
        if (!(bool)json["RET"])
        {
            if (json["RCODE"].ToString() == "-120")
            {
                _beforeRank = -1;
                _rewardScore = -1;
                _beforeScore = -1;
                getRankingRewardData(_beforeRank, _beforeScore);
            }
            else
            {
                // RCODE -117 gets the same -1 result as other failures but without the message
                // box.
                if (json["RCODE"].ToString() != "-117")
                {
                    MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError") + "\n" + json["RCODE"].ToString(), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
                }
                _beforeRank = -1;
                _rewardScore = -1;
                _beforeScore = -1;
                getRankingRewardData(_beforeRank, _beforeScore);
            }
            return;
        }

        // With MRANK present, the score of the first RANKING entry is kept and the stored SRwdSce
        // value is fetched next; otherwise the callback gets -1 and -1 and is then cleared.
        if (json.ContainsKey("MRANK"))
        {
            _beforeRank = (int)(long)json["MRANK"];

            List<object> resultsDic = json["RANKING"] as List<object>;
            Dictionary<string, object> result = resultsDic[0] as Dictionary<string, object>;
            _beforeScore = (int)(long)result["Score"];

            EventFunction.DataGet = ResultDataGetRewardScore;
            JSONNetworkSystem.Instance.DataGet("SRwdSce", Profile.instance.localID, false, null);
        }
        else
        {
            _beforeRank = -1;
            _rewardScore = -1;
            _beforeScore = -1;
            getRankingRewardData(_beforeRank, _beforeScore);
            getRankingRewardData = null;
        }
    }



    /// <summary>
    /// Compares the stored reward score with last period's score; RCODE -105 (no stored value yet,
    /// per the comment below) passes the rank and score through unchanged.
    /// </summary>
    private void ResultDataGetRewardScore(Dictionary<string, object> json)
    {
        if (json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            return;
        }
        if (!(bool)json["RET"])
        {
            if (json["RCODE"].ToString() == "-105")
            {
                //값 없음 최초
                getRankingRewardData(_beforeRank, _beforeScore);
                return;
            }
            else
            {
                MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError") + "\n" + json["RCODE"].ToString(), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
                _beforeRank = -1;
                _rewardScore = -1;
                _beforeScore = -1;
                getRankingRewardData(_beforeRank, _beforeScore);
                return;
            }
        }

        Dictionary<string, object> privateAppDataDic = json["AppDataPrivate"] as Dictionary<string, object>;
        _rewardScore = int.Parse(privateAppDataDic["SRwdSce"].ToString());

        //지난주 시도했던 점수와 현재 보상 점수가 동일하면 보상 받을 필요 없다잉
        if (_rewardScore == _beforeScore)
        {
            // GetRewardToSetScore stores the previous score as SRwdSce, so equality means this
            // period was already handled: all three fields drop to 0 and the callback gets 0, 0.
            // Example: previous 5000 and stored 5000 give 0, 0; stored 3000 gives the rank and
            // 5000.
            _beforeRank = 0;
            _rewardScore = 0;
            _beforeScore = 0;
            getRankingRewardData(0,0);
            getRankingRewardData = null;
            return;
        }
        else
        {
            getRankingRewardData(_beforeRank, _beforeScore);
        }
    }

    /// <summary>
    /// Meant to follow CheckRankingReward: it does nothing while _beforeScore is 0 or -1; otherwise
    /// it stores that score as SRwdSce, so the next check returns 0, 0.
    /// </summary>
    public void GetRewardToSetScore()
    {
        if(_beforeScore <= 0)
        {
            return;
        }

        JSONNetworkSystem.Instance.DataSet("SRwdSce", _beforeScore.ToString(), Profile.instance.localID, false, null);

        //topCount 갱신
        if (_beforeRank == 1)
        {
            // A first place adds one to the top-rank count and saves it; UpdateScenarioScore then
            // sends the new count in Info.
            _topRankCount++;

            JSONNetworkSystem.Instance.DataSet("STRKCount", _topRankCount.ToString(), Profile.instance.localID, false, null);
        }

    }

    


    #region UPDATE_SCOREBOARD

    /// <summary>
    /// Submits a score with Info holding the nickname, FBUID and top-rank count, which the section
    /// handlers read back from each entry; scores of 0 or below are not sent, though the handler
    /// slot is still set.
    /// </summary>
    public void UpdateScenarioScore(int score)
    {
        EventFunction.RankingUpdateScore = ResultRankingUpdateScenarioScore;

        if (score > 0)
        {
            Dictionary<string, object> Info = new Dictionary<string, object>();
            Info.Add("NickName", Profile.instance.currentNickname);
            Info.Add("FBUID", Profile.instance.facebookID);
            Info.Add("STRKCount", _topRankCount.ToString());

            JSONNetworkSystem.Instance.RankingUpdateScore(Profile.instance.localID, score, "SCENARIOBoard", Info, null);
        }

    }

    private void ResultRankingUpdateScenarioScore(Dictionary<string, object> json)
    {
        if (json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            return;
        }

        if (!(bool)json["RET"])
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0, MessageBox.MESSAGE_BOX_TYPE.WARNING);
            return;
        }
    }

    #endregion

    EventPlaneInfoResult callbackPlaneInfo;

    /// <summary>
    /// Comparison for descending score order: a higher score sorts earlier, and equal scores
    /// compare as 0.
    /// </summary>
    private int SortScore(Ranker a, Ranker b)
    {
        if (a.score > b.score)
        {
            return -1;
        }
        else if (a.score < b.score)
        {
            return 1;
        }
        return 0;
    }
}


/// <summary>
/// One leaderboard entry: boardRank is fixed at creation, while rank starts equal to it and may be
/// rewritten for display.
/// </summary>
public class Ranker
{
    private int _boardRank;
    private int _rank;
    private string _nickname;
    private int _score;
    private string _snsID;
    private int _topRankCount;

    public Ranker(int boardRank, string nickname, int score, string snsID, int topRankCount)
    {
        _boardRank = boardRank;
        _rank = _boardRank;
        _nickname = nickname;
        _score = score;
        _snsID = snsID;
        _topRankCount = topRankCount;
    }

    /// <summary>
    /// The key value - scoreboard full ranking
    /// </summary>
    public int boardRank
    {
        get
        {
            return _boardRank;
        }
    }

    /// <summary>
    /// ranking for display or sort
    /// </summary>
    public int rank
    {
        get
        {
            return _rank;
        }
        set
        {
            _rank = value;
        }
    }

    public string nickname
    {
        get
        {
            return _nickname;
        }
    }

    public int score
    {
        get
        {
            return _score;
        }
    }

    public string snsID
    {
        get
        {
            return _snsID;
        }
    }

    public int topRankCount
    {
        get
        {
            return _topRankCount;
        }
    }
}
