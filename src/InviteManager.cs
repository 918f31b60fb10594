/*
 * Tracks which friends, by SNS id, have been invited on the current server day and how many
 * invites have been sent in total. Both are stored through JSONNetworkSystem under IIList and
 * ICount. Init loads the list and count from the profile json and drops stale entries.
 * InviteFriend stores the target id and callback, then requests fresh server data. The result
 * handler refreshes the server date, records the id with that date, saves the list, bumps the
 * count and fires the callback once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class InviteManager : MonoBehaviour 
{
	private static InviteManager _instance;

	int _curSYear;
	int _curSMonth;
	int _curSDay;

	string _curInvID;
	EventCall invCallback;

	/// <summary>
	/// Maps an SNS id to its invite date as "year,month,day" text, the format ArrangementInviteList
	/// splits.
	/// </summary>
	Dictionary<string,string> _inviteList = new Dictionary<string, string>();
	int _inviteCount;

	public static InviteManager instance
	{
		get
		{
			if(_instance == null)
			{ 
				_instance = (new GameObject("InviteManager")).AddComponent<InviteManager>();
			}
			
			return _instance;
		}
	}

	public bool CheckIsInviteID(string snsID)
	{
		return _inviteList.ContainsKey (snsID);
	}

	public void Init(Dictionary<string,object> json)
	{
		this._inviteList.Clear ();

		if (json.ContainsKey ("IIList")) 
		{
			// IIList holds JSON text, which is parsed again into a dictionary.
			Dictionary<string,object> _inviteJson = Brasavel.MsJson.Deserialize(json["IIList"].ToString()) as Dictionary<string,object>;
			IEnumerator<KeyValuePair<string,object>> _iter = (_inviteJson).GetEnumerator();
			while (_iter.MoveNext())
			{
				this._inviteList.Add (_iter.Current.Key, _iter.Current.Value.ToString ());
			}
		}

		this._inviteCount = 0;
		if (json.ContainsKey ("ICount")) 
		{
			this._inviteCount = int.Parse(json["ICount"].ToString());
		}

		// STIME is read without a key check, so Init requires it in the json.
		System.DateTime _sTime = Calculator.STimeStringToDateTime (json["STIME"].ToString ());
		_curSYear = _sTime.Year;
		_curSMonth = _sTime.Month;
		_curSDay = _sTime.Day;

		if (this.ArrangementInviteList ()) 
		{
			this.SaveInviteList();
		}
	}

	public void InviteFriend(string id,EventCall Callback)
	{
		this.invCallback = Callback;
		this._curInvID = id;
		// Points the shared ProjectGetData hook at this handler before the request, so the
		// response lands here.
		EventFunction.ProjectGetData = new EventRequestResult(ResultProjectGetDataToTimeCheckAddSNSID);
		JSONNetworkSystem.Instance.ProjectGetData (string.Empty);
	}

	public void ResultProjectGetDataToTimeCheckAddSNSID(Dictionary<string,object> json)
	{
		if(json == null)
		{
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"),Color.white);
			MessageBox.instance.PlayLoadingBox(false);
			return;
		}
		
		if(!(bool)json["RET"])
		{
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgServerGetDataFail"),Color.white);
			MessageBox.instance.PlayLoadingBox(false);
			return;
		}
		
		if((int)(long)json["RCODE"] >= 0)
		{
			System.DateTime _sTime = Calculator.STimeStringToDateTime (json["STIME"].ToString ());

			// Each date field is compared on its own, and any field larger than the stored one
			// counts as a new day and prunes the list.
			if(_sTime.Day > _curSDay || _sTime.Month > _curSMonth || _sTime.Year > _curSYear)
			{
				this._curSYear = _sTime.Year;
				this._curSMonth = _sTime.Month;
				this._curSDay = _sTime.Day;
				this.ArrangementInviteList();
			}

			// The id is stamped with the server date from this response, not the device clock.
			this._inviteList[_curInvID] = string.Format ("{0},{1},{2}", _sTime.Year,_sTime.Month,_sTime.Day);
			this.SaveInviteList();

			this.AddInviteCount ();

			if(this.invCallback != null)
			{
				invCallback();
				// Cleared after one call so a later response does not fire it again.
				invCallback = null;
			}
		}
		else
		{
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgServerGetDataFail"),Color.white);
			MessageBox.instance.PlayLoadingBox(false);
			return;
		}
	}

	bool ArrangementInviteList()
	{
		bool _isUpdate = false;

		IEnumerator<KeyValuePair<string,string>> iter = (this._inviteList).GetEnumerator();

		// Keys are collected first and removed after the loop, because a Dictionary cannot be
		// changed while it is being enumerated.
		List<string> removeKeyList = new List<string>();
		while (iter.MoveNext()) 
		{
			KeyValuePair<string,string> kvp = iter.Current;
			string[] dateString = kvp.Value.Split(',');

			// An entry is dropped when any of its day, month or year fields is smaller than the
			// current one, so entries dated on the current server day are kept.
			if(int.Parse(dateString[2]) < this._curSDay || int.Parse(dateString[1]) < this._curSMonth || int.Parse(dateString[0]) < this._curSYear)
			{
				_isUpdate = true;
				removeKeyList.Add(iter.Current.Key);
			}
		}

		if (_isUpdate) 
		{
			for(int i=0 ; i<removeKeyList.Count ; ++i)
			{
				this._inviteList.Remove(removeKeyList[i]);
			}
		}

		return _isUpdate;
	}

	void SaveInviteList()
	{
		JSONNetworkSystem.Instance.DataSet ("IIList", Brasavel.MsJson.Serialize (this._inviteList),Brasavel.Profile.instance.localID);
	}

	void AddInviteCount()
	{
		this._inviteCount ++;
		JSONNetworkSystem.Instance.DataSet ("ICount",this._inviteCount.ToString(), Brasavel.Profile.instance.localID);
	}
}
