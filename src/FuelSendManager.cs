/*
 * Tracks which recipients have been sent fuel on the current server day and sends fuel messages,
 * keeping the list in step with the copy stored under SEND_FUEL_ID_LIST. Init loads that list and
 * the server time from a JSON dictionary and drops entries dated before that day. SendFuel stores
 * the recipient and callback, puts ResultProjectGetDataToTimeCheckAddSNSID in the ProjectGetData
 * slot and requests project data. That handler rechecks the server day, records the recipient,
 * saves the list, sends the message and runs the callback once.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using Brasavel;

public class FuelSendManager : MonoBehaviour
{
    static FuelSendManager _instance;
    /// <summary>
    /// Maps each recipient id to its send day as "year,month,day" with unpadded numbers.
    /// ArrangementSendIDList reads the parts back by position, so both places must keep this order.
    /// </summary>
    Dictionary<string, string> _sendList = new Dictionary<string, string>();

    /// <summary>
    /// Day of the last server time seen, taken from Init or from a later ProjectGetData reply.
    /// </summary>
    int _curSYear;
    int _curSMonth;
    int _curSDay;

    string _curRecID;
    AccountType _curRecAccountType;
    EventCall sendCallback = null;

    public static FuelSendManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new GameObject("FuelSendManager").AddComponent<FuelSendManager>();
            return _instance;
        }
    }

    public bool CheckIsSendID(string snsID)
    {
        return _sendList.ContainsKey(snsID);
    }

    /// <summary>
    /// Needs an STIME entry, or the indexer throws. The list entry is optional, and when it is
    /// absent the list stays empty. The list is saved back only when pruning removed something.
    /// </summary>
    public void Init(Dictionary<string, object> json)
    {
        _sendList.Clear();
        if (json.ContainsKey(Content.SEND_FUEL_ID_LIST))
        {
        
           Dictionary<string,object> dic = MsJson.Deserialize(json[Content.SEND_FUEL_ID_LIST].ToString()) as Dictionary<string,object>;
        
           IEnumerator<KeyValuePair<string, object>> it = dic.GetEnumerator();
           while (it.MoveNext())
           {
               _sendList.Add(it.Current.Key, it.Current.Value.ToString());
           }
        }

        DateTime dt = Calculator.STimeStringToDateTime(json["STIME"].ToString());
        _curSYear  = dt.Year;
        _curSMonth = dt.Month;
        _curSDay   = dt.Day;

        if (ArrangementSendIDList())
            SaveSendList();

    }

    /// <summary>
    /// The ProjectGetData slot is filled before the request goes out. A second call before the
    /// reply arrives replaces the stored recipient, account type and callback, so only the latest
    /// recipient is recorded.
    /// </summary>
    public void SendFuel(AccountType accountType, string id, EventCall Callback)
    {
        sendCallback = Callback;

        _curRecAccountType = accountType;
        _curRecID = id;

        EventFunction.ProjectGetData = ResultProjectGetDataToTimeCheckAddSNSID;

        JSONNetworkSystem.Instance.ProjectGetData();

    }

    public void ResultProjectGetDataToTimeCheckAddSNSID(Dictionary<string, object> json)
    {
        if (json == null)
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0f, 40);
            MessageBox.instance.PlayLoadingBox(false);
            return;
        }

        if (!(bool)json["RET"])
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgServerGetDataFail"), Color.white, null, 0f, 40);
            MessageBox.instance.PlayLoadingBox(false);
            return;
        }

        // RCODE must be boxed as a long, because unboxing it straight to int would throw. A value
        // of zero or above counts as success.
        if ((int)(long)json["RCODE"] >= 0)
        {
            DateTime dt = Calculator.STimeStringToDateTime(json["STIME"].ToString());

            // A newer server day moves the stored day forward and prunes older entries before the
            // new entry is added.
            if (dt.Day > _curSDay || dt.Month > _curSMonth || dt.Year > _curSYear)
            {
                _curSYear  = dt.Year;
                _curSMonth = dt.Month;
                _curSDay   = dt.Day;

                ArrangementSendIDList();
            }

            _sendList[_curRecID] = string.Format("{0},{1},{2}", dt.Year,dt.Month,dt.Day);
            SaveSendList();
            
            string sendID = string.Empty;
            if (_curRecAccountType == AccountType.FACEBOOK)
            {
                sendID = FacebookSystem.facebook.profile.id;
            }
            else
            {
                sendID = Profile.instance.localID;
            }
            JSONNetworkSystem.Instance.MessageSend(Profile.instance.localID, _curRecAccountType, _curRecID, MsJson.Serialize(new Dictionary<string, object>()
			                                                                                       { 
                                                                                                        {"AccType", Profile.instance.accountType.ToString()},
                                                                                                        {"SNSID", sendID},
                                                                                                        {"MSG", "Fuel"} }));
            
            // Called at most once per SendFuel and then cleared. On the failure branches it is
            // neither called nor cleared.
            if (sendCallback != null)
            {
                sendCallback();
                sendCallback = null;
            }
        }
        else
        {
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgServerGetDataFail"), Color.white, null, 0f, 40);
            MessageBox.instance.PlayLoadingBox(false);
        }
    }


    bool ArrangementSendIDList()
    {
        bool isChange = false;

        // Keys are collected first and removed after the loop, because removing from a Dictionary
        // while enumerating it throws. An entry is dropped when any of its year, month or day
        // parts is below the matching stored part.
        Dictionary<string, string>.Enumerator it = _sendList.GetEnumerator();
        List<string> removeIDList = new List<string>();
        while (it.MoveNext())
        {
            var element = it.Current;
            string[] sTime = element.Value.Split(new char[] { ',' });
            if (int.Parse(sTime[2]) < _curSDay ||
                int.Parse(sTime[1]) < _curSMonth ||
                int.Parse(sTime[0]) < _curSYear)
            {
                isChange = true;
                removeIDList.Add(it.Current.Key);
            }
        }
        if(isChange)
        {
            for (int i = 0; i < removeIDList.Count; i++)
            {
                _sendList.Remove(removeIDList[i]);
            }
        }

        return isChange;
    }

    void SaveSendList()
    {
        JSONNetworkSystem.Instance.DataSet(Content.SEND_FUEL_ID_LIST,MsJson.Serialize(_sendList),Profile.instance.localID);
    }
}
