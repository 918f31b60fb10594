/*
 * Keeps the state of a gamble shop that renews on 8-hour slots: a lock flag, a gear-open counter,
 * an opened flag for each of two gear slots and two item slots, and a refresh count. State comes
 * either from a server response through Init, where the server time STIME decides whether the slot
 * has expired, or from the local profile through InitLocalAndCloudData. Missing or expired server
 * values are reset to 0, written back with DataSet, and mirrored into Profile.GambleData as a
 * serialized "Gamble" dictionary. The open methods mark a slot opened, persist that through
 * Profile, roll weighted random results and pass them to a callback. After loading, UpdateCallback
 * waits for loading boxes to close, sends the next refresh time to the Gamble state's GUI and
 * fires any queued refreshCallback once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using P31RestKit;
using System;
using System.Linq;
using Brasavel;
using DuelX;

public class GambleSystem : MonoBehaviour
{
	/// <summary>
	/// Receives the rolled item kind and a count from 1 to 3 from OpenItemGamble.
	/// </summary>
	public delegate void ItemOpenResult(ItemKind itemKind, int count);

	private static GambleSystem _instacne;

	/// <summary>
	/// Lazily creates a GameObject carrying the component on first access, so callers never get
	/// null from here.
	/// </summary>
	public static GambleSystem instance
	{
		get
		{
			if (_instacne == null)
			{
				_instacne = new GameObject("GambleSystem").AddComponent<GambleSystem>();
			}
			
			return _instacne;
		}
	}

	/// <summary>
	/// Stored with an inverted mapping: the "GambleLock" value 0 means locked (true) and 1 means
	/// unlocked, both here and in every load path.
	/// </summary>
	private bool _isLock = true;
	public bool isLock
	{
		get { return _isLock; }
		set
		{
			_isLock = value;
			Profile.instance.SetGambleData("GambleLock", _isLock ? 0 : 1);
		}
	}
	
	private System.DateTime _lastRefreshTime;
	public System.DateTime lastRefreshTime { get { return _lastRefreshTime; } }

	private int _gearOpenCount;
	public int gearOpenCount { get { return _gearOpenCount; } }

	private bool _isGearOpen1;
	public bool isGearOpen1 { get { return _isGearOpen1; } }

	private bool _isItmeOpne1;
	public bool isItmeOpne1 { get { return _isItmeOpne1; } }

	private bool _isGearOpen2;
	public bool isGearOpen2 { get { return _isGearOpen2; } }

	private bool _isItmeOpne2;
	public bool isItmeOpne2 { get { return _isItmeOpne2; } }

	private int _refreshCount;
	public int refreshCount { get { return _refreshCount; } }

	/// <summary>
	/// Multicast delegate built up by CheckToRefreshTimeGamble; it is invoked once by that method
	/// or by UpdateCallback and then set to null, so each subscriber fires only once.
	/// </summary>
	private EventCall refreshCallback;

	/// <summary>
	/// Loads every field from the locally stored "Gamble" dictionary; each key must be present, and
	/// numbers are unboxed as long, the type the stored dictionary holds them as.
	/// </summary>
	public void InitLocalAndCloudData(Dictionary<string, object> gambleDB)
	{
		Dictionary<string, object> gamble = gambleDB["Gamble"] as Dictionary<string, object>;

		_lastRefreshTime = Convert.ToDateTime(gamble["GambleLastRfrsTime"].ToString());
		TimeSpan calTime = DateTime.Now - _lastRefreshTime;
		// Only whole hours count toward the 8-hour slot: 1 day 3 hours gives 3 + 24 = 27, so it
		// refreshes, while 7 hours 59 minutes gives 7 and keeps the current data.
		if (calTime.Hours + calTime.Days * 24 >= 8)
		{
			// On expiry the profile produces a fresh "Gamble" JSON, and the fields below are read
			// from that instead of the stale copy.
			gamble = (MsJson.Deserialize(Profile.instance.RefreshTimeGamble()) as Dictionary<string, object>)["Gamble"] as Dictionary<string, object>;
			_lastRefreshTime = Convert.ToDateTime(gamble["GambleLastRfrsTime"].ToString());
		}
		else if(calTime.Hours < 0)
		{
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgTimeError"), Color.white);
		}

		_isLock = (long)gamble["GambleLock"] == 0 ? true : false;
		_gearOpenCount = (int)(long)gamble["GearOpenCount"];
		_isGearOpen1 = (long)gamble["G1OpenState"] == 0 ? false : true;
		_isItmeOpne1 = (long)gamble["I1OpenState"] == 0 ? false : true;
		_isGearOpen2 = (long)gamble["G2OpenState"] == 0 ? false : true;
		_isItmeOpne2 = (long)gamble["I2OpenState"] == 0 ? false : true;
		_refreshCount = (int)(long)gamble["GambleRefreshCount"];
	}

	/// <summary>
	/// Loads from a server response that carries the stored keys plus GAMEID and STIME; the slot
	/// age is measured against server time here, not the device clock.
	/// </summary>
	public void Init(Dictionary<string, object> json)
	{
		if (json.ContainsKey("GambleLastRfrsTime"))
		{
			_lastRefreshTime = Convert.ToDateTime(json["GambleLastRfrsTime"].ToString());
			TimeSpan calTime = (Calculator.STimeStringToDateTime(json["STIME"].ToString()) - _lastRefreshTime);
			
			if (calTime.Hours + calTime.Days * 24 >=8)
			{
				// Expired slot: ResetGambleShopData zeroes all fields, writes them to the server
				// and the profile, and starts UpdateCallback itself.
				ResetGambleShopData(json);
			}
			else if (calTime.Days < 0)
			{
				// A last refresh time in the future leaves the fields as they were, but the GUI
				// timer and callbacks are still run.
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgTimeError"), Color.white);
				StartCoroutine(UpdateCallback(json));
			}
			else
			{
				string uid = json["GAMEID"].ToString();
				
				// Each key follows the same rule: read it if present, otherwise use the default
				// and write "0" to the server so later loads find it.
				if (json.ContainsKey("GambleLock"))
				{
					_isLock = json["GambleLock"].ToString() == "0" ? true : false;
				}
				else
				{
					_isLock = true;
					JSONNetworkSystem.Instance.DataSet("GambleLock", "0", json["GAMEID"].ToString(), false, null);
				}
				
				if (json.ContainsKey("GearOpenCount"))
				{
					_gearOpenCount = int.Parse(json["GearOpenCount"].ToString());
				}
				else
				{
					_gearOpenCount = 0;
					JSONNetworkSystem.Instance.DataSet("GearOpenCount", "0", json["GAMEID"].ToString(), false, null);
				}
				
				if (json.ContainsKey("G1OpenState"))
				{
					_isGearOpen1 = json["G1OpenState"].ToString() == "0" ? false : true;
				}
				else
				{
					_isGearOpen1 = false;
					JSONNetworkSystem.Instance.DataSet("G1OpenState", "0", json["GAMEID"].ToString(), false, null);
				}

				if (json.ContainsKey("I1OpenState"))
				{
					_isItmeOpne1 = json["I1OpenState"].ToString() == "0" ? false : true;
				}
				else
				{
					_isItmeOpne1 = false;
					JSONNetworkSystem.Instance.DataSet("I1OpenState", "0", json["GAMEID"].ToString(), false, null);
				}

				if (json.ContainsKey("G2OpenState"))
				{
					_isGearOpen2 = json["G2OpenState"].ToString() == "0" ? false : true;
				}
				else
				{
					_isGearOpen2 = false;
					JSONNetworkSystem.Instance.DataSet("G2OpenState", "0", json["GAMEID"].ToString(), false, null);
				}
				
				if (json.ContainsKey("I2OpenState"))
				{
					_isItmeOpne2 = json["I2OpenState"].ToString() == "0" ? false : true;
				}
				else
				{
					_isItmeOpne2 = false;
					JSONNetworkSystem.Instance.DataSet("I2OpenState", "0", json["GAMEID"].ToString(), false, null);
				}

				// Also queries the server for the refresh count; ResultDataGetRefreshCount
				// overwrites _refreshCount when the answer arrives.
				JSONNetworkSystem.Instance.DataGet("GambleRefreshCount", uid, false, ResultDataGetRefreshCount);
				if (json.ContainsKey("GambleRefreshCount"))
				{
					_refreshCount = int.Parse(json["GambleRefreshCount"].ToString());
				}
				else
				{
					_refreshCount = 0;
					JSONNetworkSystem.Instance.DataSet("GambleRefreshCount", "0", json["GAMEID"].ToString(), false, null);
				}

				// Rebuilds the local mirror in the same shape that InitLocalAndCloudData reads
				// back.
				Dictionary<string, object> dic = new Dictionary<string, object>();
				Dictionary<string, object> gambleDic = new Dictionary<string, object>();

				gambleDic.Add("GambleLastRfrsTime", _lastRefreshTime.ToString("yyyy-MM-dd HH:mm:ss"));
				gambleDic.Add("GearOpenCount", _gearOpenCount);
				gambleDic.Add("GambleLock", _isLock ? 0 : 1);
				gambleDic.Add("G1OpenState", _isGearOpen1 ? 1 : 0);
				gambleDic.Add("G2OpenState", _isGearOpen2 ? 1 : 0);
				gambleDic.Add("I1OpenState", _isItmeOpne1 ? 1 : 0);
				gambleDic.Add("I2OpenState", _isItmeOpne2 ? 1 : 0);
				// The local copy is written with the refresh count read from the server.
				gambleDic.Add("GambleRefreshCount", _refreshCount);
				
				dic.Add("Gamble", gambleDic);

				Profile.instance.GambleData = MsJson.Serialize(dic);
				
				StartCoroutine(UpdateCallback(json));
			}
		}
		else
		{
			ResetGambleShopData(json);
		}
	}

	/// <summary>
	/// Refreshes from the local profile when the slot has expired, then updates the Gamble screen
	/// timer and runs any queued callbacks.
	/// </summary>
	public void CheckToRefreshTimeGamble(EventCall callback = null)
	{
		if (callback != null)
			refreshCallback += callback;

		// Uses the device clock, unlike Init, which uses the server's STIME.
		TimeSpan calTime = (DateTime.Now - _lastRefreshTime);

		if (calTime.Hours + calTime.Days * 24 >= 8)
		{			
			InitLocalAndCloudData(MsJson.Deserialize(Profile.instance.RefreshTimeGamble()) as Dictionary<string, object>);
		}
		if(StateBase.gameState == GameState.Gamble)
		((DuelX.Gamble)StateBase.currentState).SetRefreshTimeAndGUI(_lastRefreshTime.AddHours(8));

		if (refreshCallback != null)
		{
			refreshCallback();
			refreshCallback = null;
		}
	}
	
	/// <summary>
	/// Asks the profile for newly generated gamble data and reloads all fields from it.
	/// </summary>
	public void Refresh()
	{
		InitLocalAndCloudData(MsJson.Deserialize(Profile.instance.RefreshGamble()) as Dictionary<string, object>);
	}

	/// <summary>
	/// Picks an index with chance proportional to its weight. With weights 50, 38, 10, 2 (sum 100),
	/// a roll of 87.5 passes the running sum 50 and stops at 88, giving index 1.
	/// </summary>
	private int RandomIndexWithProbability(List<int> p)
	{
		float sumProbability = 0;
		
		foreach (var probability in p)
		{
			sumProbability += probability;
		}
		
		// The float overload of Random.Range can return the maximum itself, so a roll equal to the
		// total matches no bucket and falls through to 0; an empty list also returns 0.
		float rand = UnityEngine.Random.Range(0, sumProbability);
		
		int sum = 0;
		
		for (int i = 0; i < p.Count; i++)
		{
			sum += p[i];
			if (rand < sum)
			{
				return i;
			}
		}
		
		return 0;
	}

	/// <summary>
	/// Opens gear slot 0 or, for any other index, slot 1, persists the new count with that slot,
	/// then rolls a grade and hands the callback a copy of a random plane of that grade.
	/// </summary>
	public void OpenGearGamble(int index, EventPlaneInfoResult callback)
	{
		_gearOpenCount++;
		
		// Keeps the counter between 1 and 10: after 10 the next open stores 1.
		if (_gearOpenCount > 10)
		{
			_gearOpenCount = 1;
		}
		
		Profile profile = Profile.instance;
		
		if (index == 0)
		{
			_isGearOpen1 = true;
			profile.OpenGambleGear("G1OpenState", _gearOpenCount);
		}
		else
		{
			_isGearOpen2 = true;
			profile.OpenGambleGear("G2OpenState", _gearOpenCount);
		}
		
		List<PlaneInfo> planes = new List<PlaneInfo>();
		
		List<int> probabilities = new List<int>();
		// Grade chances are B 50%, S 38%, G 10% and P 2%.
		probabilities.Add(50);
		probabilities.Add(38);
		probabilities.Add(10);
		probabilities.Add(2);
		
		string planeGrade = "B";
		int random = RandomIndexWithProbability(probabilities);
		if (random == 0)
			planeGrade = "B";
		else if (random == 1)
			planeGrade = "S";
		else if (random == 2)
			planeGrade = "G";
		else if (random == 3)
			planeGrade = "P";
		
		// Scans plane ids 1 to 110 for the rolled grade; at least one plane of that grade must
		// exist, or indexing planes fails.
		for (int i = 1; i < 111; i++)
		{
			if (PlaneManager.instance.GetPlaneInfo(i).gearClass.ToString() == planeGrade)
			{
				planes.Add(PlaneManager.instance.GetPlaneInfo(i));
			}
		}
		
		// A new PlaneInfo is built from the table entry, so the callback receives a separate
		// object from the one PlaneManager returns.
		PlaneInfo pi = new PlaneInfo(planes[UnityEngine.Random.Range(0, planes.Count)]);

		callback(pi);
	}

	/// <summary>
	/// The int overload of Random.Range excludes its maximum, so ids run from 1 to 110, the same
	/// range the grade scan covers.
	/// </summary>
	private int GetGearID()
	{
		return UnityEngine.Random.Range(1, 111);
	}

	/// <summary>
	/// Rolls 0 to 99: 0–59 (60%) adds nothing, 60–77 (18%) adds 500, 78–89 (12%) adds 700, 90–99
	/// (10%) adds 900.
	/// </summary>
	private PlaneInfo SetPlaneWorkmanshipStat(PlaneInfo planeInfo)
	{
		int random = UnityEngine.Random.Range(0, 100);
		if (random >= 60)
		{
			if (random < 78)
			{
				planeInfo.AddWorkmanship(500f);
			}
			else if (random < 90)
			{
				planeInfo.AddWorkmanship(700f);
			}
			else if (random < 100)
			{
				planeInfo.AddWorkmanship(900f);
			}
		}
		
		return planeInfo;
	}
	
	private PlaneInfo SetPlaneAssembleCount(PlaneInfo planeInfo)
	{
		// Gives 0 assemblies 60% of the time, 1 for rolls 60–76 (17%), 3 for 77–89 (13%) and 4 for
		// 90–99 (10%).
		int random = UnityEngine.Random.Range(0, 100);
		int count = 0;
		if (random >= 60)
		{
			if (random < 77)
			{
				count = 1;
			}
			else if (random < 90)
			{
				count = 3;
			}
			else if (random < 100)
			{
				count = 4;
			}
		}
		
		// Only types I, G and D are assembled, each by repeated calls to GearAssembleCalculator;
		// planes of any other type come back unchanged.
		switch (planeInfo.planeType)
		{
		case PlaneType.I:
			for (int i = 0; i < count; i++)
			{
				planeInfo = AssembleManager.instance.GearAssembleCalculator(planeInfo);
			}
			break;
		case PlaneType.G:
			for (int i = 0; i < count; i++)
			{
				planeInfo = AssembleManager.instance.GearAssembleCalculator(planeInfo);
			}
			break;
		case PlaneType.D:
			for (int i = 0; i < count; i++)
			{
				planeInfo = AssembleManager.instance.GearAssembleCalculator(planeInfo);
			}
			break;
		}
		
		return planeInfo;
	}

	/// <summary>
	/// Opens item slot 0 or, for any other index, slot 1, persists its state, then rolls a kind and
	/// a count for the callback.
	/// </summary>
	public void OpenItemGamble(int index, ItemOpenResult callback)
	{
		Profile profile = Profile.instance;

		if (index == 0)
		{
			_isItmeOpne1 = true;
			profile.SetGambleData("I1OpenState", 1);
		}
		else
		{
			_isItmeOpne2 = true;
			profile.SetGambleData("I2OpenState", 1);
		}
		
		//타입 랜덤
		ItemKind kind = ItemKind.HPItem;
		// Yields 0 or 1 with equal chance: 0 chooses the Workmanship family, 1 the Exp family.
		int type = UnityEngine.Random.Range(0, 2);
		
		List<int> probabilities = new List<int>();
		// Tier chances are 45%, 30%, 20% and 5%, from the smallest to the largest bonus in the
		// chosen family.
		probabilities.Add(45);
		probabilities.Add(30);
		probabilities.Add(20);
		probabilities.Add(5);
		
		int random = RandomIndexWithProbability(probabilities);
		if (type == 0)
		{
			switch (random)
			{
			case 0:
				kind = Calculator.ToLegacyItemKind(NewItemKind.Workmanship50);
				break;
			case 1:
				kind = Calculator.ToLegacyItemKind(NewItemKind.Workmanship70);
				break;
			case 2:
				kind = Calculator.ToLegacyItemKind(NewItemKind.Workmanship100);
				break;
			case 3:
				kind = Calculator.ToLegacyItemKind(NewItemKind.Workmanship200);
				break;
			}
		}
		else
		{
			switch (random)
			{
			case 0:
				kind = Calculator.ToLegacyItemKind(NewItemKind.Exp50);
				break;
			case 1:
				kind = Calculator.ToLegacyItemKind(NewItemKind.Exp70);
				break;
			case 2:
				kind = Calculator.ToLegacyItemKind(NewItemKind.Exp100);
				break;
			case 3:
				kind = Calculator.ToLegacyItemKind(NewItemKind.Exp200);
				break;
			}
		}

		probabilities.Clear();
		probabilities.Add(50);
		probabilities.Add(40);
		probabilities.Add(10);
		// Count is 1 (50%), 2 (40%) or 3 (10%), since the returned index is shifted up by one.
		int count = RandomIndexWithProbability(probabilities) + 1;

		callback(kind, count);
	}

	/// <summary>
	/// Handles a server reply for the last refresh time and then either resets the slot or requests
	/// each field with its own handler.
	/// </summary>
	private void ResultDataGetGambleLastRefreshTimeToInit(Dictionary<string, object> json)
	{
		if(json == null)
		{			
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white);
			return;
		}

		// RCODE "-105" causes a full reset; any other failure code leaves the state untouched and
		// does not start UpdateCallback.
		if(!(bool)json["RET"])
		{
			if(json["RCODE"].ToString() == "-105")
			{
				ResetGambleShopData(json);
			}
		}
		else
		{
			_lastRefreshTime = Convert.ToDateTime(((Dictionary<string, object>)json["AppDataPrivate"])["GambleLastRfrsTime"].ToString());
			TimeSpan calTime = (Calculator.STimeStringToDateTime(json["STIME"].ToString()) - _lastRefreshTime);

			if (calTime.Hours + calTime.Days * 24 >= 8)
			{
				ResetGambleShopData(json);
			}
			else if (calTime.Days < 0)
			{
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgTimeError"), Color.white);
				StartCoroutine(UpdateCallback(json));
			}
			else
			{
				string uid = json["GAMEID"].ToString();
				// The field requests are answered through their callbacks, so UpdateCallback can
				// start before they have all arrived.
				JSONNetworkSystem.Instance.DataGet("GambleLock", uid, false, ResultDataGetGambleLock);
				JSONNetworkSystem.Instance.DataGet("GearOpenCount", uid, false, ResultDataGetGearOpenCount);
				JSONNetworkSystem.Instance.DataGet("G1OpenState", uid, false, ResultDataGetGearOpen1);
				JSONNetworkSystem.Instance.DataGet("I1OpenState", uid, false, ResultDataGetItemOpen1);
				JSONNetworkSystem.Instance.DataGet("G2OpenState", uid, false, ResultDataGetGearOpen2);
				JSONNetworkSystem.Instance.DataGet("I2OpenState", uid, false, ResultDataGetItemOpen2);
				JSONNetworkSystem.Instance.DataGet("GambleRefreshCount", uid, false, ResultDataGetRefreshCount);
				StartCoroutine(UpdateCallback(json));
			}
		}
	}

	/// <summary>
	/// Starts a new slot at server time, resets every field, writes each one to the server and to
	/// the profile mirror, and starts the GUI and callback update.
	/// </summary>
	private void ResetGambleShopData(Dictionary<string, object> json)
	{
		DateTime now = Calculator.STimeStringToDateTime(json["STIME"].ToString());
		// Rounds the hour down to a multiple of 8, so slots begin at 00:00, 08:00 and 16:00; 14:25
		// becomes 08:00 and 23:10 becomes 16:00.
		_lastRefreshTime = new DateTime(now.Year, now.Month, now.Day, (now.Hour / 8 * 8), 0, 0);
		JSONNetworkSystem.Instance.DataSet("GambleLastRfrsTime", _lastRefreshTime.ToString("yyyy-MM-dd HH:mm:ss"), json["GAMEID"].ToString(), false, null);
		
		_isLock = true;
		JSONNetworkSystem.Instance.DataSet("GambleLock", "0", json["GAMEID"].ToString(), false, null);
		
		_gearOpenCount = 0;
		JSONNetworkSystem.Instance.DataSet("GearOpenCount", "0", json["GAMEID"].ToString(), false, null);
		
		_isGearOpen1 = false;
		JSONNetworkSystem.Instance.DataSet("G1OpenState", "0", json["GAMEID"].ToString(), false, null);
		
		_isItmeOpne1 = false;
		JSONNetworkSystem.Instance.DataSet("I1OpenState", "0", json["GAMEID"].ToString(), false, null);
		
		_isGearOpen2 = false;
		JSONNetworkSystem.Instance.DataSet("G2OpenState", "0", json["GAMEID"].ToString(), false, null);
		
		_isItmeOpne2 = false;
		JSONNetworkSystem.Instance.DataSet("I2OpenState", "0", json["GAMEID"].ToString(), false, null);
		
		_refreshCount = 0;
		JSONNetworkSystem.Instance.DataSet("GambleRefreshCount", "0", json["GAMEID"].ToString(), false, null);

		Dictionary<string, object> dic = new Dictionary<string, object>();
		Dictionary<string, object> gambleDic = new Dictionary<string, object>();

		gambleDic.Add("GambleLastRfrsTime", _lastRefreshTime.ToString("yyyy-MM-dd HH:mm:ss"));
		gambleDic.Add("GearOpenCount", _gearOpenCount);
		gambleDic.Add("GambleLock", _isLock ? 0 : 1);
		gambleDic.Add("G1OpenState", _isGearOpen1 ? 1 : 0);
		gambleDic.Add("G2OpenState", _isGearOpen2 ? 1 : 0);
		gambleDic.Add("I1OpenState", _isItmeOpne1 ? 1 : 0);
		gambleDic.Add("I2OpenState", _isItmeOpne2 ? 1 : 0);
		gambleDic.Add("GambleRefreshCount", 0);   //갱신된 경우 초기화
		
		dic.Add("Gamble", gambleDic);

		Profile.instance.GambleData = MsJson.Serialize(dic);

		StartCoroutine(UpdateCallback(json));
	}
	
	/// <summary>
	/// Runs after a load or reset to update the Gamble screen and then fire queued callbacks.
	/// </summary>
	IEnumerator UpdateCallback(Dictionary<string, object> json)
	{
		// Waits frame by frame until no loading box is open.
		while (MessageBox.instance.loadingCount > 0)
			yield return null;

		yield return null;
		
		// Shifts the server-based refresh time by the device clock minus server time: if the
		// server says 12:00 and the device says 12:05, the timer target moves 5 minutes later to
		// match local time.
		if(StateBase.gameState == GameState.Gamble)
			((DuelX.Gamble)StateBase.currentState).SetRefreshTimeAndGUI(_lastRefreshTime.AddHours(8) + (System.DateTime.Now - Calculator.STimeStringToDateTime(json["STIME"].ToString())));
		yield return null;
		//이벤트 콜백 연결
		if (refreshCallback != null)
		{
			// Invoked once and then cleared, so subscribers added by CheckToRefreshTimeGamble do
			// not fire again.
			refreshCallback();
			refreshCallback = null;
		}
	}

	/// <summary>
	/// Each field handler does the same thing: a null reply shows a network error; a failure with
	/// RCODE "-105" sets the default and writes "0" to the server; any other failure keeps the
	/// current value; success reads the field from AppDataPrivate.
	/// </summary>
	private void ResultDataGetGambleLock(Dictionary<string, object> json)
	{
		if(json == null)
		{			
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white);
			return;
		}
		
		if(!(bool)json["RET"])
		{
			if(json["RCODE"].ToString() == "-105")
			{
				_isLock = true;
				JSONNetworkSystem.Instance.DataSet("GambleLock", "0", json["GAMEID"].ToString(), false, null);
			}
		}
		else
		{
			_isLock = ((Dictionary<string, object>)json["AppDataPrivate"])["GambleLock"].ToString() == "0" ? true : false;
		}
	}


	private void ResultDataGetGearOpenCount(Dictionary<string, object> json)
	{
		if(json == null)
		{			
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white);
			return;
		}
		
		if(!(bool)json["RET"])
		{
			if(json["RCODE"].ToString() == "-105")
			{
				_gearOpenCount = 0;				
				JSONNetworkSystem.Instance.DataSet("GearOpenCount", "0", json["GAMEID"].ToString(), false, null);
			}
		}
		else
		{
			// The count is stored as text on the server, so it is parsed from its string form.
			_gearOpenCount = int.Parse(((Dictionary<string, object>)json["AppDataPrivate"])["GearOpenCount"].ToString());
		}
	}

	private void ResultDataGetGearOpen1(Dictionary<string, object> json)
	{
		if(json == null)
		{			
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white);
			return;
		}
		
		if(!(bool)json["RET"])
		{
			if(json["RCODE"].ToString() == "-105")
			{
				_isGearOpen1 = false;				
				JSONNetworkSystem.Instance.DataSet("G1OpenState", "0", json["GAMEID"].ToString(), false, null);
			}
		}
		else
		{
			_isGearOpen1 = ((Dictionary<string, object>)json["AppDataPrivate"])["G1OpenState"].ToString() == "0" ? false : true;
		}
	}
	
	private void ResultDataGetGearOpen2(Dictionary<string, object> json)
	{
		if(json == null)
		{			
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white);
			return;
		}
		
		if(!(bool)json["RET"])
		{
			if(json["RCODE"].ToString() == "-105")
			{
				_isGearOpen2 = false;				
				JSONNetworkSystem.Instance.DataSet("G2OpenState", "0", json["GAMEID"].ToString(), false, null);
			}
		}
		else
		{
			_isGearOpen2 = ((Dictionary<string, object>)json["AppDataPrivate"])["G2OpenState"].ToString() == "0" ? false : true;
		}
	}

	private void ResultDataGetItemOpen1(Dictionary<string, object> json)
	{
		if(json == null)
		{			
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white);
			return;
		}
		
		if(!(bool)json["RET"])
		{
			if(json["RCODE"].ToString() == "-105")
			{
				_isItmeOpne1 = false;				
				JSONNetworkSystem.Instance.DataSet("I1OpenState", "0", json["GAMEID"].ToString(), false, null);
			}
		}
		else
		{
			_isItmeOpne1 = ((Dictionary<string, object>)json["AppDataPrivate"])["I1OpenState"].ToString() == "0" ? false : true;
		}
	}
	
	private void ResultDataGetItemOpen2(Dictionary<string, object> json)
	{
		if(json == null)
		{			
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white);
			return;
		}
		
		if(!(bool)json["RET"])
		{
			if(json["RCODE"].ToString() == "-105")
			{
				_isItmeOpne2 = false;				
				JSONNetworkSystem.Instance.DataSet("I2OpenState", "0", json["GAMEID"].ToString(), false, null);
			}
		}
		else
		{
			_isItmeOpne2 = ((Dictionary<string, object>)json["AppDataPrivate"])["I2OpenState"].ToString() == "0" ? false : true;
		}
	}

	/// <summary>
	/// Also answers the extra refresh-count request that Init makes, so this overwrites the value
	/// Init already read from the response.
	/// </summary>
	private void ResultDataGetRefreshCount(Dictionary<string, object> json)
	{
		if(json == null)
		{			
			MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white);
			return;
		}
		
		if(!(bool)json["RET"])
		{
			if(json["RCODE"].ToString() == "-105")
			{
				_refreshCount = 0;				
				JSONNetworkSystem.Instance.DataSet("GambleRefreshCount", "0", json["GAMEID"].ToString(), false, null);
			}
		}
		else
		{
			_refreshCount = int.Parse(((Dictionary<string, object>)json["AppDataPrivate"])["GambleRefreshCount"].ToString());
		}
	}
}
