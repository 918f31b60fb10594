/*
 * Sends game-server requests for accounts, rankings, matchmaking, messages, purchase receipts,
 * per-user key/value data and project data, and hands each reply to a per-call callback or to the
 * matching EventFunction handler. Every public request method fills a dictionary with its own
 * fields, stamps the shared fields through PublicParameter, and starts the Request coroutine.
 * Request either reports a null result at once or frames the JSON with its byte length and a short
 * SHA-256 prefix, compresses and XOR-masks it, posts it and waits up to about 30 seconds.
 * WaitForRequest reverses the masking, checks the frame and checksum, then JsonWorker deserializes
 * and dispatches; any failure along the way goes to NotNetworkResult as a null result. A cookie
 * taken from a reply is kept in _cookie_id and sent with every later request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System;
using System.Text;
using DuelX;
using Brasavel;

public class JSONNetworkSystem : MonoBehaviour
{
    /// <summary>
    /// Each member's name is sent as the MTD field through ToString, and JsonWorker and
    /// NotNetworkResult switch on it, so renaming a member changes what the server receives.
    /// </summary>
    private enum Command
    {
        PROJECT_GET_DATA,
        ACCOUNT_CREATE,
        ACCOUNT_LINK,
        ACCOUNT_RENAME,
        ACCOUNT_GET_LOCALID,
        ACCOUNT_GET_DATA,
        ACCOUNT_GET_DATA_FRIEND,
        RANKING_UPDATE_SCORE,
        RANKING_GET_SECTION_FRIEND,
        RANKING_GET_SECTION,
        RANKING_GET_MY,
        MATCHING_SEARCH_USER,
        RANKING_UPDATE_ADDINFO,
        BILLING_VERIFY_RECEIPT,
        DATA_GET_ALL,
        DATA_GET,
        DATA_SET,
        DATA_ADD,
        DATA_SUB,
        SESSION_LOGIN,
        SESSION_LOGOUT,
        DUALX_LOGIN,
        DUALX_LOGOUT,
        DUALX_GET_DATA,
        DUALX_MISSION_START,
        DUALX_MISSION_END,
        MESSAGE_RECV,
        MESSAGE_SEND,		
    };

    /// <summary>
    /// Backing field for the lazy singleton; it is only set by the Instance getter.
    /// </summary>
    static JSONNetworkSystem instance;
    /// <summary>
    /// The first access creates a new GameObject carrying this component, names it and marks it
    /// DontDestroyOnLoad, so the request coroutines keep running across scene loads.
    /// </summary>
    public static JSONNetworkSystem Instance {
        get {
            if (instance == null) {
                instance = new GameObject ().AddComponent <JSONNetworkSystem> ();
                instance.gameObject.name = "JSONNetworkSystem";
                DontDestroyOnLoad (instance.gameObject);
            }
            return instance;
        }
    }

    List<EventCall> RequestList = new List<EventCall>();
    /// <summary>
    /// Writes the four shared fields into a request: the command name, the client key, the id
    /// passed as gameID (callers pass a user guid, a local id or a random number) and a UTC
    /// timestamp. Callers run this before adding their own fields.
    /// </summary>
    void PublicParameter (Dictionary<string, object> json, Command command, string gameID) {
        json ["MTD"] = command.ToString ();
        json ["CKEY"] = "YOUR_CLIENT_KEY";
        json ["GAMEID"] = gameID;
        json ["CTIME"] = CTIME ();
    }

    /// <summary>
    /// Builds the timestamp as the UTC date as yyyyMMdd, then 'T' and HHmmss, then 'Z' and three
    /// millisecond digits; each part reads the clock separately.
    /// </summary>
    string CTIME() {
        string time = "";
        time = DateTime.UtcNow.ToString ("yyyyMMdd");
        time += "T" + DateTime.UtcNow.ToString ("HHmmss");
        time += "Z" + DateTime.UtcNow.ToString ("fff");
        return time;
    }

    /// <summary>
    /// Compresses first and masks the compressed bytes; UZIP undoes this in reverse order,
    /// unmasking and then decompressing, so the two must stay mirror images.
    /// </summary>
    byte[] ZIP(string str) {
        return XORBytes (CompressionExtensions.CompressStringToBytes (str));
    }

    string UZIP(byte[] bytes) {
        return CompressionExtensions.DecompressStringFromBytes (XORBytes (bytes));
    }



    /// <summary>
    /// Account
    /// </summary>
    public void AccountCreate(string name, string contury="" , EventRequestResult callback = null) {
        Dictionary<string, object> json = new Dictionary<string, object> ();
        // No account id exists yet, so a random integer from 0 to 65534 is sent as the id (the int
        // overload of Random.Range excludes its upper bound).
        PublicParameter (json, Command.ACCOUNT_CREATE, UnityEngine.Random.Range (0, 65535).ToString ());
        json ["NAME"] = name;
        // The platform goes out as the integer value of the Application.platform enum, not its
        // name.
        json ["PLATFORM"] = (int)Application.platform;
        // COUNTRY is left out for an empty string; a null argument passes this check and is stored
        // as null.
        if (contury != string.Empty) {
            json["COUNTRY"] = contury;
        }
        // LANG is the name of the SystemLanguage enum member.
        json ["LANG"] = Application.systemLanguage.ToString ();
        StartCoroutine (Request (Command.ACCOUNT_CREATE, json, callback));
    }

    public void AccountLink(
        AccountType snsType, string snsID, string localID, EventRequestResult callback = null) 
    {
        Dictionary<string, object> json = new Dictionary<string, object> ();
        PublicParameter (json, Command.ACCOUNT_LINK, localID);
        json ["SNSTYPE"] = snsType.ToString ();
        json ["SNSID"] = snsID;
        StartCoroutine (Request (Command.ACCOUNT_LINK, json, callback));
    }

    public void AccountGetLocalID(string facebookUID, EventRequestResult callback = null) {
        Dictionary<string, object> json = new Dictionary<string, object> ();
        // Uses the stored local id, falling back to a random number from 0 to 65534 when it is
        // empty.
        string guid = Profile.instance.localID;
        if (guid == string.Empty) {
            guid = UnityEngine.Random.Range (0, 65535).ToString ();
        }

        PublicParameter (json, Command.ACCOUNT_GET_LOCALID, guid);
        // The SNS type is fixed to FACEBOOK here, whatever account the id came from.
        json ["SNSTYPE"] = "FACEBOOK";
        json ["SNSID"] = facebookUID;
        StartCoroutine (Request (Command.ACCOUNT_GET_LOCALID, json, callback));
    }

    public void AccountGetData(string guid, EventRequestResult callback = null) {
        Dictionary<string, object> json = new Dictionary<string, object> ();

        PublicParameter (json, Command.ACCOUNT_GET_DATA, guid);
        StartCoroutine (Request (Command.ACCOUNT_GET_DATA, json, callback));
    }

    public void AccountGetDatFriend(string guid, string snsID, AccountType accountType, EventRequestResult callback = null) {
        Dictionary<string, object> json = new Dictionary<string, object> ();

        PublicParameter (json, Command.ACCOUNT_GET_DATA_FRIEND, guid);
        // FDLIST holds a JSON string inside the request JSON: a one-element list of {SNSAccount,
        // SNSType}, serialized here and then serialized again as a string value in Request.
        json ["FDLIST"] = MsJson.Serialize (new List<Dictionary<string, string>> {
            new Dictionary<string, string> {
                {"SNSAccount", snsID},
                {"SNSType", accountType.ToString()}
            }
        });

        StartCoroutine (Request (Command.ACCOUNT_GET_DATA_FRIEND, json, callback));
    }

    /// <summary>
    /// Ranking
    /// </summary>
    public void RankingUpdateScore(string guid, int score, string rankingBoard, Dictionary<string, object> addInfo, EventRequestResult callback = null) {
        Dictionary<string, object> json = new Dictionary<string, object> ();
        PublicParameter (json, Command.RANKING_UPDATE_SCORE, guid);
        json ["SCORE"] = score;
        json ["RBOARD"] = rankingBoard;
        // AINFO is sent only when addInfo has entries; addInfo itself must not be null, since
        // Count is read.
        if (addInfo.Count > 0) {
            json ["AINFO"] = MsJson.Serialize(addInfo);
        }
        StartCoroutine (Request (Command.RANKING_UPDATE_SCORE, json, callback));
    }

    public void RankingUpdateAddInfo(string guid, Dictionary<string, object> addInfo, EventRequestResult callback = null) {
        Dictionary<string, object> json = new Dictionary<string, object> ();
        PublicParameter (json, Command.RANKING_UPDATE_ADDINFO, guid);
        // Same rule as in RankingUpdateScore: an empty addInfo sends a request with only the
        // shared fields.
        if (addInfo.Count > 0) {
            json ["AINFO"] = MsJson.Serialize(addInfo);
        }
        StartCoroutine (Request (Command.RANKING_UPDATE_ADDINFO, json, callback));
    }

    /// <summary>
    /// offSet, getSize and bSeason are sent as given; the defaults ask for 20 entries starting at
    /// offset 1 of season 0.
    /// </summary>
    public void RankingGetSection (string guid, string board, int offSet = 1, int getSize = 20, int bSeason = 0, EventRequestResult callback = null) {
        Dictionary<string, object> json = new Dictionary<string, object> ();
        PublicParameter (json, Command.RANKING_GET_SECTION, guid);
        json ["RBOARD"] = board;
        json ["OFFSET"] = offSet;
        json ["GETSIZE"] = getSize;
        json ["BSEASON"] = bSeason;

        StartCoroutine (Request (Command.RANKING_GET_SECTION, json, callback));
    }

    /// <summary>
    /// BOFFSET and AOFFSET are sent as given, together with the board and season.
    /// </summary>
    public void RankingGetMy(string guid, string board, int bOffset = 0, int aOffset = 1, int bSeason = 0, EventRequestResult callback = null) {
        Dictionary<string, object> json = new Dictionary<string, object> ();
        PublicParameter (json, Command.RANKING_GET_MY, guid);
        json ["RBOARD"] = board;
        json ["BOFFSET"] = bOffset;
        json ["AOFFSET"] = aOffset;
        json ["BSEASON"] = bSeason;
        StartCoroutine (Request (Command.RANKING_GET_MY, json, callback));
    }

    public void RankingGetSectionFriend(string guid, string friends, string board, int bOffset = 0, int aOffset = 1, int bSeason = 0, EventRequestResult callback = null) {
        Dictionary<string, object> json = new Dictionary<string, object> ();
        PublicParameter (json, Command.RANKING_GET_SECTION_FRIEND, guid);
        // friends is sent as an already-formatted string, unlike AccountGetDatFriend, which builds
        // its FDLIST itself.
        json ["FDLIST"] = friends;
        json ["RBOARD"] = board;
        json ["BSEASON"] = bSeason;
        StartCoroutine (Request (Command.RANKING_GET_SECTION_FRIEND, json, callback));
    }

    public void MatchingSearchUser(string guid, string board, MatchSearch searchMethod, int valH, int valL, int bSeason = 0, EventRequestResult callback = null) {
        Dictionary<string, object> json = new Dictionary<string, object> ();
        PublicParameter (json, Command.MATCHING_SEARCH_USER, guid);
        json ["SMETHOD"] = searchMethod.ToString ();
        json ["RBOARD"] = board;
        json ["BSEASON"] = bSeason;
        // SEASON_RANGE sends both bounds (VAL1 = valH, VAL2 = valL), SEASON_RANK sends only valH,
        // and any other method sends neither value.
        switch (searchMethod) {
            case MatchSearch.SEASON_RANGE :
                json ["VAL1"] = valH;
                json ["VAL2"] = valL;
                break;
            case MatchSearch.SEASON_RANK :
                json ["VAL1"] = valH;
                break;
            default :
                break;
        }

        StartCoroutine (Request (Command.MATCHING_SEARCH_USER, json, callback));
    }

    public void MessageRecv(string guid,EventRequestResult callback=null)
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        // Only the shared fields are sent; the guid selects whose messages are fetched.
        PublicParameter(json, Command.MESSAGE_RECV, guid);
        StartCoroutine(Request(Command.MESSAGE_RECV, json, callback));
    }

    public void MessageSend(string guid,AccountType accountType, string snsID, string msg, EventRequestResult callback = null)
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        PublicParameter(json, Command.MESSAGE_SEND, guid);
        // A GUEST target is sent as "NONE"; any other account type goes out by its enum name.
        json["TSNSTYPE"] = accountType != AccountType.GUEST ? accountType.ToString() : "NONE";
        json["TUSERID"] = snsID;
        json["MSG"] = msg;

        StartCoroutine(Request(Command.MESSAGE_SEND, json, callback));
    }

    public void BillingVerifyReceipt(
        string guid, string item, int store, string receipt, int channel, string channelUserID = "", string country = "", float price = 0, string currency ="", EventRequestResult callback = null) {
        Dictionary<string, object> json = new Dictionary<string, object> ();
        // STORE and CHANNEL are sent as integers; the optional fields below are added only when
        // they carry a value.
        PublicParameter (json, Command.BILLING_VERIFY_RECEIPT, guid);
        json ["ITEM"] = item;
        json ["STORE"] = store;
        json ["RECEIPT"] = receipt;
        json ["CHANNEL"] = channel;
        if (channelUserID != string.Empty) {
            json ["CHANNELUID"] = channelUserID;
        }
        if (country != string.Empty) {
            json ["CNTISO"] = country;
        }
        // A price of exactly 0 is treated as absent, so PRICE is not sent for it.
        if (price != 0) {
            json ["PRICE"] = price;
        }
        if (currency != string.Empty) {
            json ["CURRENCY"] = currency;
        }
        StartCoroutine (Request (Command.BILLING_VERIFY_RECEIPT, json, callback));
    }

	/// <summary>
	/// Data 
	/// </summary>
	public void DataSet(string key, string value, string guid, bool isPublic = false, EventRequestResult callback = null) {
		Dictionary<string, object> json = new Dictionary<string, object> ();
		PublicParameter (json, Command.DATA_SET, guid);
		json ["KEY"] = key;
		json ["VALUE"] = value;
		// PUBLIC is sent as a JSON boolean and selects which data store the key refers to.
		json ["PUBLIC"] = isPublic;
		StartCoroutine (Request (Command.DATA_SET, json, callback));
	}

	public void DataGet(string key, string guid, bool isPublic = false, EventRequestResult callback = null) {
		Dictionary<string, object> json = new Dictionary<string, object> ();
		PublicParameter (json, Command.DATA_GET, guid);
		json ["KEY"] = key;
		json ["PUBLIC"] = isPublic;
		StartCoroutine (Request (Command.DATA_GET, json, callback));
	}

	public void DataAdd(string key, int addValue, string guid, bool isPublic = false, EventRequestResult callback = null) {
		Dictionary<string, object> json = new Dictionary<string, object> ();
		PublicParameter (json, Command.DATA_ADD, guid);
		json ["KEY"] = key;
		// VALUE carries only the amount; the DATA_ADD command gives the direction.
		json ["VALUE"] = addValue;
		json ["PUBLIC"] = isPublic;
		StartCoroutine (Request (Command.DATA_ADD, json, callback));
	}

	public void DataSub(string key, int subValue, string guid, bool isPublic = false, EventRequestResult callback = null) {
		Dictionary<string, object> json = new Dictionary<string, object> ();
		PublicParameter (json, Command.DATA_SUB, guid);
		json ["KEY"] = key;
		// As in DataAdd, the amount is sent as given and the DATA_SUB command selects subtraction.
		json ["VALUE"] = subValue;
		json ["PUBLIC"] = isPublic;
		StartCoroutine (Request (Command.DATA_SUB, json, callback));
	}

	public void DataGetAll(string guid, EventRequestResult callback = null) {
		Dictionary<string, object> json = new Dictionary<string, object> ();
		PublicParameter (json, Command.DATA_GET_ALL, guid);
		StartCoroutine (Request (Command.DATA_GET_ALL, json, callback));
	}

	/// <summary>
	/// Project
	/// </summary>
	public void ProjectGetData(string gameid = "", EventRequestResult callback = null) {
		Dictionary<string, object> json = new Dictionary<string, object> ();
		// With no game id, a random number from 0 to 65534 is sent in its place, as AccountCreate
		// does.
		if (gameid == string.Empty) {
			gameid = UnityEngine.Random.Range (0, 65535).ToString ();
		}

		PublicParameter (json, Command.PROJECT_GET_DATA, gameid);
		StartCoroutine (Request (Command.PROJECT_GET_DATA, json, callback));
	}

    /// <summary>
    /// UTF-8 bytes; JsonCheckSum uses these, so the length it sends is a byte count and not a
    /// character count.
    /// </summary>
    byte[] Encoding(string str) {
        return System.Text.Encoding.UTF8.GetBytes (str);
    }

    void RequestNetwork() {
        while (RequestList.Count > 0) {
            RequestList [0].Invoke ();
            RequestList.RemoveAt (0);
        }
    }

    /// <summary>
    /// Runs one request from start to finish; its callback or handler receives either the parsed
    /// reply or null.
    /// </summary>
    IEnumerator Request(Command c, Dictionary<string, object> json, EventRequestResult callback) {
        // Waiting one frame first means the result is never delivered during the public method
        // call that started the coroutine.
        yield return null;

        // When the profile reports cloud save, or the command is ACCOUNT_CREATE, nothing is sent
        // and NotNetworkResult reports a null result instead.
        bool isCloudData = Profile.instance.GetPlatformSaveCurrentProfile ();
        if (isCloudData == true || c == Command.ACCOUNT_CREATE) {
            Content.DebugString ("Request Cloud Data", true);
            NotNetworkResult (c, callback);

            yield return null;
        }
		else 
		{
            Content.DebugString ("Request MIS Data", false);
            Content.DebugString ("Request: " + c.ToString (), true);
            string jsonString = MsJson.Serialize (json);
            Content.DebugString (jsonString, true);
            // The frame is "ms|<UTF-8 byte length>|<8 hex digits of SHA-256>|<json>|"; for
            // example, the JSON {} gives a length field of "2". WaitForRequest expects the reply
            // in the same layout.
            string [] con = JsonCheckSum (jsonString);
            string str = "ms"+ "|" + con[0] + "|" + con[1] + "|" + jsonString + "|";
            Content.DebugString ("URL:http://mis.example,str:" + Encoding (str) + "\n", true);
            // The whole frame, prefix included, is compressed and then masked; WaitForRequest
            // unmasks and decompresses the reply the same way.
            byte[] data = ZIP (str);

            WWW www;

            // Once a reply has set _cookie_id, it goes out as the Cookie header on every later
            // request; before that, no extra headers are sent.
            if (_cookie_id != string.Empty) {
                Dictionary<string, string> hash = new Dictionary<string, string> ();
                hash ["Cookie"] = _cookie_id;
                www =  new WWW("http://mis.example", data, hash);
            } else {
                www = new WWW ("http://mis.example", data);
            }

            // The loading box is shown only outside the Play state, but it is hidden after the
            // wait in every case.
            if(DuelX.StateBase.gameState!= GameState.Play)
            {
                MessageBox.instance.PlayLoadingBox(true);
            }

            // Adds up scaled frame time until the download finishes or 30 seconds have passed,
            // checking once per frame at end of frame.
            float waitTime = 0;
            do {
                waitTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            } while (www.isDone == false && waitTime < 30);
            
            MessageBox.instance.PlayLoadingBox(false);

            // Any reply text hands off to WaitForRequest for checking; empty text, including after
            // a timeout, is reported through NotNetworkResult.
            if (www.text != string.Empty) {
                StartCoroutine (WaitForRequest (c, www, callback));
            }
            else if (www.text == string.Empty || www.error != null) {
                Content.DebugString ("\n!!!!!!!!!MsgNetworkError\nwww.error: " + www.error, true);
                NotNetworkResult (c, callback);
            }
        }			
    }

    /// <summary>
    /// Reports a failed or skipped request as a null result: to the callback if one was given,
    /// otherwise to the EventFunction handler for the command if one is subscribed. A command with
    /// no case here produces no report at all.
    /// </summary>
    void NotNetworkResult(Command c, EventRequestResult callback) {
        Content.DebugString (c.ToString() + " - reqeust error\n", true);

        // The callback takes priority, so a caller-supplied callback stops the global handler from
        // seeing the failure.
        if (callback != null) {
            callback.Invoke(null);
        } else {			
            switch (c) {
                case Command.ACCOUNT_CREATE :
                    if (EventFunction.AccountCreate != null)
                        EventFunction.AccountCreate (null);
                break;
                case Command.ACCOUNT_LINK :
                    if (EventFunction.AccountLink != null)
                        EventFunction.AccountLink (null);
                    break;
                case Command.ACCOUNT_GET_LOCALID :
                    if (EventFunction.AccountGetLocalID != null)
                        EventFunction.AccountGetLocalID (null);
                break;
                case Command.ACCOUNT_GET_DATA :
                    if (EventFunction.AccountGetData != null)
                        EventFunction.AccountGetData (null);
                break;
                case Command.DATA_GET_ALL :
                    if (EventFunction.DataGetAll != null)
                        EventFunction.DataGetAll (null);
                break;
                case Command.DATA_GET :
                    if (EventFunction.DataGet != null)
                        EventFunction.DataGet (null);
                break;
                case Command.DATA_SET :
                    if (EventFunction.DataSet != null)
                        EventFunction.DataSet (null);
                break;
                case Command.DATA_SUB :
                    if (EventFunction.DataSub != null)
                        EventFunction.DataSub (null);
                break;
                case Command.PROJECT_GET_DATA :
                    if (EventFunction.ProjectGetData != null)
                        EventFunction.ProjectGetData (null);
                break;
                case Command.RANKING_UPDATE_SCORE :
                    if (EventFunction.RankingUpdateScore != null)
                        EventFunction.RankingUpdateScore (null);
                break;
                case Command.RANKING_GET_SECTION :
                    if (EventFunction.RankingGetSession != null)
                        EventFunction.RankingGetSession (null);
                break;
                case Command.RANKING_GET_SECTION_FRIEND :
                    if (EventFunction.RankingGetSessionFriend != null)
                        EventFunction.RankingGetSessionFriend (null);
                break;
                case Command.RANKING_GET_MY :
                    if (EventFunction.RankingGetMy != null)
                        EventFunction.RankingGetMy (null);
                break;
                case Command.MATCHING_SEARCH_USER :
                    if (EventFunction.MatchingSearchUser != null)
                        EventFunction.MatchingSearchUser (null);
                break;
                case Command.MESSAGE_RECV :
                    if (EventFunction.MessageRecv != null)
                        EventFunction.MessageRecv (null);
                    break;
                case Command.MESSAGE_SEND :
                    if (EventFunction.MessageSend != null)
                        EventFunction.MessageSend (null);
                    break;
                case Command.ACCOUNT_GET_DATA_FRIEND :
                case Command.RANKING_UPDATE_ADDINFO :
                    if (EventFunction.AccountGetDataFriend != null)
                        EventFunction.AccountGetDataFriend (null);
                    break;
            
                
                default : break;
            }
        }
    }

    /// <summary>
    /// Changes the array in place and returns the same array. XOR with the same byte twice restores
    /// each byte, so one function serves both masking and unmasking.
    /// </summary>
    byte[] XORBytes(byte[] data) {
        byte key = 0x3b;
        for (int x = 0; x < data.Length; x++) {
            data [x] = (byte)(data [x] ^ key);
        }
        return data;
    }

    // making checkSum code of targetJsonString
    string [] JsonCheckSum(string jsonString) {
        string[] value = new string[2];
        byte [] data = Encoding (jsonString);
        // Only the first four of the 32 hash bytes are kept, and both sides compare only this
        // prefix.
        SHA256Managed sha = new SHA256Managed();
        byte [] hash = sha.ComputeHash(data);
        byte [] hash2 = new byte[4];
        for (int x = 0; x < 4; x++) {
            hash2 [x] = hash [x];
        }

        value[0] = data.Length.ToString();
        value[1] = BitConverter.ToString(hash2).Replace("-", string.Empty);
        return value;
    }

    /// <summary>
    /// Empty until a reply carries a SET-COOKIE header; after that, each new value replaces the old
    /// one.
    /// </summary>
    string _cookie_id = string.Empty;
    /// <summary>
    /// Checks a finished download and passes its JSON to JsonWorker, or reports a failure through
    /// NotNetworkResult.
    /// </summary>
    IEnumerator WaitForRequest(Command c, WWW www, EventRequestResult callback) {
        // Yielding the WWW waits until it has finished; Request normally starts this only after
        // the download is already done.
        yield return www;

        if (www.responseHeaders.ContainsKey ("SET-COOKIE")) {
            _cookie_id = www .responseHeaders ["SET-COOKIE"];
        }

        if(www.error == null) {
            // After unmasking and decompressing, arr[1] is the length, arr[2] the hash and arr[3]
            // the JSON; arr[0] is not checked. A '|' inside the JSON would split it, cut arr[3]
            // short and make the checksum fail.
            string [] arr = UZIP(www.bytes).Split(new char[] { '|' });

            if (arr.Length < 4) {
                Content.DebugString ("[Error]WaitForRequest(reason:arr.Length<4) Command: " + c.ToString(), true);
                NotNetworkResult (c, callback);
                yield break;
            }

            string[] con = JsonCheckSum(arr[3]);

            // Both the byte length and the hash prefix have to match before the JSON is trusted
            // enough to parse.
            if(con[0] != arr[1] || con[1] != arr[2]) {
                Content.DebugString("[Error]WaitForRequest(reason:con[0] != arr[1] || con[1] != arr[2]) Command: " + c.ToString(), true);
                NotNetworkResult (c, callback);
                yield break;
            }

            JsonWorker(c, arr[3], callback);
        }
        else {
            Content.DebugString("[Error]WaitForRequest(reason:www.error = ):" + www.error.ToString() + " Command: " + c.ToString(), true);
            NotNetworkResult (c, callback);
        }
    }


    /// <summary>
    /// Parses the reply and hands it on; json is null when the text is not a JSON object, because
    /// of the as cast. For each command the callback takes precedence over the EventFunction
    /// handler.
    /// </summary>
    void JsonWorker(Command c, string jsonStr, EventRequestResult callback) {
        Dictionary<string, object> json = MsJson.Deserialize (jsonStr) as Dictionary<string, object>;
        switch (c) {
            case Command.ACCOUNT_CREATE :
                if (callback != null) {
                    callback(json);
                } else if (EventFunction.AccountCreate != null) {
                    EventFunction.AccountCreate(json);
                }
            break;
            case Command.ACCOUNT_LINK :
                if (callback != null) {
                    callback(json);
                } else if (EventFunction.AccountLink != null) {
                    EventFunction.AccountLink(json);
                }
                break;
            case Command.ACCOUNT_GET_LOCALID :
                if (callback != null) {
                    callback(json);
                }
                else if (EventFunction.AccountGetLocalID != null) {
                    EventFunction.AccountGetLocalID(json);
                }
            break;
            case Command.ACCOUNT_GET_DATA :
                if (callback != null) {
                    callback(json);
                } else if (EventFunction.AccountGetData != null) {
                    EventFunction.AccountGetData(json);
                }
            break;
            case Command.BILLING_VERIFY_RECEIPT :
            break;
            case Command.DATA_SET :
                if (callback != null) {
                    callback(json);
                } else if (EventFunction.DataSet != null) {
                    EventFunction.DataSet(json);
                }
            break;
            case Command.DATA_GET_ALL :
                if (callback != null) {
                    callback(json);
                } else if (EventFunction.DataGetAll != null) {
                    EventFunction.DataGetAll(json);
                }
            break;
            case Command.DATA_GET :
                if (callback != null) {
                    callback(json);
                } else if (EventFunction.DataGet != null) {
                    EventFunction.DataGet(json);
                }
            break;
            case Command.DATA_ADD :
                if (callback != null) {
                    callback(json);
                } else if (EventFunction.DataAdd != null) {
                    EventFunction.DataAdd(json);
                }
            break;
            case Command.DATA_SUB :
                if (callback != null) {
                    callback(json);
                } else if (EventFunction.DataSub != null) {
                    EventFunction.DataSub(json);
                }
            break;
            case Command.PROJECT_GET_DATA :
                if (callback != null) {
                    callback(json);
                } else if (EventFunction.ProjectGetData != null) {
                    EventFunction.ProjectGetData(json);
                }
            break;
            case Command.RANKING_UPDATE_SCORE :
                if (callback != null) {
                    callback(json);
                } else if (EventFunction.RankingUpdateScore != null) {
                    EventFunction.RankingUpdateScore(json);
                }
            break;
            case Command.RANKING_GET_SECTION :
                if (callback != null) {
                    callback(json);
                } else if (EventFunction.RankingGetSession != null) {
                    EventFunction.RankingGetSession(json);
                }
            break;
            case Command.RANKING_GET_SECTION_FRIEND :
                if (callback != null) {
                    callback(json);
                } else if (EventFunction.RankingGetSessionFriend != null) {
                    EventFunction.RankingGetSessionFriend(json);
                }
            break;
            case Command.RANKING_GET_MY :

                if (callback != null) {
                    callback(json);
                } else if (EventFunction.RankingGetMy != null) {
                    EventFunction.RankingGetMy(json);
                }
            break;
            case Command.MATCHING_SEARCH_USER :
                if (callback != null) {
                    callback(json);
                } else if (EventFunction.MatchingSearchUser != null) {
                    EventFunction.MatchingSearchUser(json);
                }
            break;
            case Command.MESSAGE_RECV:
                if(callback!=null)
                {
                    callback(json);
                }
                else if (EventFunction.MessageRecv != null)
                {
                    EventFunction.MessageRecv(json);
                }
                break;
            case Command.MESSAGE_SEND:
                if(callback!=null)
                {
                    callback(json);
                }
                else if (EventFunction.MessageSend != null)
                {
                    EventFunction.MessageSend(json);
                }
                break;
            case Command.ACCOUNT_GET_DATA_FRIEND :                
                if(callback!=null)
                {
                    callback(json);
                }
                else if (EventFunction.AccountGetDataFriend != null)
                {
                    EventFunction.AccountGetDataFriend(json);
                }
                break;
            case Command.RANKING_UPDATE_ADDINFO :
                if (callback != null) {
                    callback(json);
                }
                break;
            default : break;
        }
    }
}
