using UnityEngine;
using System;
using System.Collections.Generic;
using Brasavel;

/// <summary>
/// The player's wallet. Gold and jewels are loaded from the server data or the profile, and every
/// change is written back to the profile at once.
/// </summary>
public class MoneySystem : MonoBehaviour
{
	private static MoneySystem _instance;

	/// <summary>
	/// The kinds kept in the profile's "Money" data. Fuel belongs to FuelSystem; it has an entry
	/// here only because tutorials write it through Money.
	/// </summary>
	static readonly MoneyKind[] _walletKinds = { MoneyKind.Gold, MoneyKind.Jewel };

	Dictionary<MoneyKind, int> _money = new Dictionary<MoneyKind, int>();

	public static MoneySystem instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new GameObject("MoneySystem").AddComponent<MoneySystem>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		foreach(MoneyKind kind in Enum.GetValues(typeof(MoneyKind)))
		{
			_money[kind] = 0;
		}
	}

	/// <summary>
	/// Server data: a missing kind starts at 0 and is written to the server. The values are then
	/// copied into the profile.
	/// </summary>
	public void Init(Dictionary<string, object> json)
	{
		for(int i = 0; i < _walletKinds.Length; ++i)
		{
			MoneyKind kind = _walletKinds[i];
			if(json.ContainsKey(kind.ToString()))
			{
				_money[kind] = int.Parse(json[kind.ToString()].ToString());
			}
			else
			{
				_money[kind] = 0;
				JSONNetworkSystem.Instance.DataSet(kind.ToString(), "0", json["GAMEID"].ToString());
			}
			Profile.instance.SetMoney(kind, _money[kind]);
			SendUpdate(kind);
		}
	}

	/// <summary>
	/// Device or cloud data: the profile's {"Money": {"Gold": n, "Jewel": n}}.
	/// </summary>
	public void InitLocalAndCloudData(Dictionary<string, object> db)
	{
		Dictionary<string, object> moneyDict = db["Money"] as Dictionary<string, object>;

		for(int i = 0; i < _walletKinds.Length; ++i)
		{
			MoneyKind kind = _walletKinds[i];
			object value;
			_money[kind] = moneyDict.TryGetValue(kind.ToString(), out value) ? Convert.ToInt32(value) : 0;
			SendUpdate(kind);
		}
	}

	public void AddMoney(MoneyKind kind, int count)
	{
		_money[kind] += count;
		Profile.instance.SetMoney(kind, _money[kind]);
		SendUpdate(kind);
	}

	/// <summary>
	/// Callers check GetMoney first; the amount is taken as asked.
	/// </summary>
	public void ConsumeMoney(MoneyKind kind, int count)
	{
		_money[kind] -= count;
		Profile.instance.SetMoney(kind, _money[kind]);
		SendUpdate(kind);
	}

	public int GetMoney(MoneyKind kind)
	{
		return _money[kind];
	}

	void SendUpdate(MoneyKind kind)
	{
		if(kind == MoneyKind.Gold && EventFunction.goldUpdate != null)
			EventFunction.goldUpdate(_money[kind]);
		else if(kind == MoneyKind.Jewel && EventFunction.jewelUpdate != null)
			EventFunction.jewelUpdate(_money[kind]);
	}

	public Dictionary<MoneyKind, int> Money
	{
		get
		{
			return _money;
		}
	}
}
