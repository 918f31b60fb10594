/*
 * Tracks a regenerating fuel count that gains one unit per fixed period while below
 * Content.FuelMaxCount, plus a running total of successful consumptions. Startup data comes either
 * from a JSON dictionary through Init or from Profile through InitLocalAndCloudData. Both turn the
 * time elapsed since the stored last-regen time into whole units, then start the
 * GetPlayEnableCount coroutine for the rest of the current period. That coroutine ticks
 * _addNextTime down once per second, raising setAddFuelNextTime, then adds a unit and restarts
 * itself until the cap is reached. Every count change is mirrored into Profile and announced
 * through EventFunction.playEnableCountUpdate.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Brasavel;

public class FuelSystem : MonoBehaviour 
{
	private static FuelSystem _instance;

	/// <summary>
	/// Seconds left until the next regenerated unit, where 0 means no countdown is pending. The
	/// coroutine reads it on every tick, so writing it elsewhere retimes a running countdown.
	/// </summary>
	private int _addNextTime = 0;
	private int _fuelCount;
	/// <summary>
	/// Length of one regeneration period in seconds.
	/// </summary>
	private float _addCountDelaySecond = 600;
	/// <summary>
	/// Counts successful ConsumePlayCount calls, not units consumed.
	/// </summary>
	private int _totalConsumeFuel = 0;
	public EventSetIntValue setAddFuelNextTime;

	private System.DateTime _lastPlayCountTime;

	/// <summary>
	/// Created on first access as a new GameObject if none exists yet.
	/// </summary>
	public static FuelSystem instance 
	{
		get
		{
			if(_instance == null)
			{
				_instance = new GameObject("FuelSystem").AddComponent<FuelSystem>();
			}
			return _instance;
		}
	}

	public void InitLocalAndCloudData()
	{
		_fuelCount = Profile.instance.FuelCount;
		_totalConsumeFuel = Profile.instance.FuelTotalConsumeCount;

		if(_fuelCount < Content.FuelMaxCount)
		{
			System.DateTime nowTime = System.DateTime.UtcNow;
			System.DateTime lastTime = System.Convert.ToDateTime(Profile.instance.lastGetPlayCountTime);

			double elapsedSecondTime = (nowTime - lastTime).TotalSeconds;
			// Whole periods elapsed: for example, 1500 s elapsed with a 600 s period gives 2 units
			// and leaves 300 s over.
			int countDelayTime = (int)(elapsedSecondTime / (double)_addCountDelaySecond);
			
			AddTimePlayCount(countDelayTime);
			if(_fuelCount < Content.FuelMaxCount)
			{
				// Advancing the stored time by whole periods only keeps the partial period. In the
				// example it moves forward 1200 s, and the next unit comes 600 - 300 = 300 s
				// later.
				lastTime = lastTime.AddSeconds(countDelayTime * _addCountDelaySecond);
				Profile.instance.lastGetPlayCountTime = lastTime.ToString("yyyy-MM-dd HH:mm:ss");
				float nextaddSecond = _addCountDelaySecond - ((float)elapsedSecondTime  - countDelayTime * _addCountDelaySecond);
				// A countdown already running (before a cloud load) ends, or two would count.
				StopAllCoroutines();
				StartCoroutine(GetPlayEnableCount(nextaddSecond));
			}
			else
			{
				_addNextTime = 0;
			}
		}
		else
		{
			_addNextTime = 0;
		}
	}

	/// <summary>
	/// Missing keys are filled with defaults and written back through DataSet, keyed by the GAMEID
	/// entry. Elapsed time here is measured against the time in the STIME entry rather than the
	/// local clock.
	/// </summary>
	public void Init(Dictionary<string, object> json)
	{
		if(json.ContainsKey("FuelCount"))
		{
			_fuelCount = int.Parse(json["FuelCount"].ToString());
		}
		else
		{
			_fuelCount = Content.FuelMaxCount;
			JSONNetworkSystem.Instance.DataSet("FuelCount", "10", json["GAMEID"].ToString());
		}
		Profile.instance.FuelCount = _fuelCount;
		if(json.ContainsKey("LastPlayCountTime"))
		{
			if(_fuelCount < Content.FuelMaxCount)
			{
				System.DateTime nowTime = Calculator.STimeStringToDateTime(json["STIME"].ToString());
				_lastPlayCountTime = System.Convert.ToDateTime(json["LastPlayCountTime"].ToString());

				double elapsedSecondTime = (nowTime - _lastPlayCountTime).TotalSeconds;
				int countDelayTime = (int)(elapsedSecondTime / (double)_addCountDelaySecond);
				
				AddTimePlayCount(countDelayTime);
				if(_fuelCount < Content.FuelMaxCount)
				{
					// With no full period elapsed, the stored time is still correct, so no write
					// is sent.
					if(countDelayTime > 0)
					{
						_lastPlayCountTime = _lastPlayCountTime.AddSeconds(countDelayTime * _addCountDelaySecond);
						JSONNetworkSystem.Instance.DataSet("LastPlayCountTime", _lastPlayCountTime.ToString("yyyy-MM-dd HH:mm:ss"), json["GAMEID"].ToString());
					}
					float nextaddSecond = _addCountDelaySecond - ((float)elapsedSecondTime  - countDelayTime * _addCountDelaySecond);
					StartCoroutine(GetPlayEnableCount(nextaddSecond));
				}
				else
				{
					_addNextTime = 0;
				}
			}
			else
			{
				_addNextTime = 0;
			}
		}
		else
		{
			// When no last time is stored, the regen clock starts at the STIME time, and no
			// countdown is started here.
			_lastPlayCountTime = Calculator.STimeStringToDateTime(json["STIME"].ToString());
			JSONNetworkSystem.Instance.DataSet("LastPlayCountTime", _lastPlayCountTime.ToString("yyyy-MM-dd HH:mm:ss"), json["GAMEID"].ToString());
		}

		if(json.ContainsKey("FUEL_CONSUME_COUNT_KEY"))
		{
			_totalConsumeFuel = int.Parse(json["FUEL_CONSUME_COUNT_KEY"].ToString());
		}
		else
		{
			JSONNetworkSystem.Instance.DataSet("FUEL_CONSUME_COUNT_KEY", "0", json["GAMEID"].ToString());
			_totalConsumeFuel = 0;
		}

		Profile.instance.FuelTotalConsumeCount = _totalConsumeFuel;
	}


	private void AddTimePlayCount(int addCount)
	{
		if(addCount == 0)
			return;

		if(_fuelCount < Content.FuelMaxCount)
		{
			//추가될 수량 조절
			int addCountValue = addCount;

			// The result is clamped to the cap, so catch-up after a long absence never exceeds it.
			int resultCount = _fuelCount + addCount;
			if(resultCount > Content.FuelMaxCount)
			{
				addCountValue = addCount - (resultCount - Content.FuelMaxCount);
				_fuelCount = Content.FuelMaxCount;
			}
			else
			{
				_fuelCount = resultCount;
			}

			Profile.instance.FuelCount = _fuelCount;

			if(EventFunction.playEnableCountUpdate != null)
				EventFunction.playEnableCountUpdate(_fuelCount);

			// This writes the current time as the last regen time, which the load and resume callers
			// then replace with the period-aligned time.
			Profile.instance.lastGetPlayCountTime = System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
		}
		else
		{
			_addNextTime = 0;
		}
	}

	/// <summary>
	/// Unlike the regen path, this may push the count above the cap. Reaching the cap resets the
	/// regen time and clears the countdown.
	/// </summary>
	public void AddPlayCount(int addCount)
	{
		_fuelCount += addCount;
		Profile.instance.FuelCount = _fuelCount;

		if(EventFunction.playEnableCountUpdate != null)
			EventFunction.playEnableCountUpdate(_fuelCount);

		//가득 찬 갯수일경우 사용시간 제거
		if(_fuelCount >= Content.FuelMaxCount)
		{
			Profile.instance.lastGetPlayCountTime = System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
			_addNextTime = 0;
		}
	}

	public bool ConsumePlayCount(int consumePlayCount)
	{
		// Fails without changing anything when the count is too small.
		if(_fuelCount < consumePlayCount)
		{
			return false;
		}
		_fuelCount -= consumePlayCount;

		//처음 10개에서 감소가 될 경우
		if(_fuelCount < Content.FuelMaxCount && _fuelCount + consumePlayCount >= Content.FuelMaxCount)
		{
			Profile.instance.lastGetPlayCountTime = System.DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
			StartCoroutine(GetPlayEnableCount(_addCountDelaySecond));
		}

		//HUD UI 갱신
		Profile.instance.FuelCount = _fuelCount;

		if(EventFunction.playEnableCountUpdate != null)
			EventFunction.playEnableCountUpdate(_fuelCount);

		_totalConsumeFuel++;
		Profile.instance.FuelTotalConsumeCount = _totalConsumeFuel;

		return true;
	}

	private IEnumerator GetPlayEnableCount(float delayTime)
	{ 
		// Fractions of a second are truncated.
		_addNextTime = (int)delayTime;
		while(_addNextTime > 0 && _fuelCount < Content.FuelMaxCount)
		{
			// Each tick waits one real second, independent of timeScale.
			float tickEndTime = Time.realtimeSinceStartup + 1f;
			while(Time.realtimeSinceStartup < tickEndTime)
				yield return null;
			--_addNextTime;

			if(setAddFuelNextTime != null)
				setAddFuelNextTime(_addNextTime);
		}

		// Reached when the countdown hits zero, or when the cap was reached meanwhile, for example
		// through AddPlayCount.
		if(_fuelCount < Content.FuelMaxCount)
		{
			AddTimePlayCount(1);
		
			//아직 진입이 덜되었다면 다시시작
			if(_fuelCount < Content.FuelMaxCount)
			{
				// Each completed period chains a fresh coroutine for a full period rather than
				// looping in place.
				StartCoroutine(GetPlayEnableCount(_addCountDelaySecond));

				if(setAddFuelNextTime != null)
					setAddFuelNextTime((int)_addCountDelaySecond);
			}
		}
		else if(setAddFuelNextTime != null)		//갯수가 다 찰경우
		{
			_addNextTime = 0;
			setAddFuelNextTime(_addNextTime);
		}
	}

	public int fuelCount
	{
		get { return _fuelCount; }
		set { _fuelCount = value; }
	}

	public int totalConsumeFuel
	{
		get { return _totalConsumeFuel; }
	}

	public void ResetTotalConsumeFuel()
	{
		_totalConsumeFuel = 0;
		Profile.instance.FuelTotalConsumeCount = 0;
	}

	public int addFuelNextTime
	{
		get { return _addNextTime; }
	}

	/// <summary>
	/// On resume this catches up units missed while paused, the same way InitLocalAndCloudData
	/// does. It only sets _addNextTime, which retimes any coroutine still counting. It does nothing
	/// while the game state is Account.
	/// </summary>
	public void OnApplicationPause(bool pause) 
	{
		if(!pause)
		{
			//게임 메인 상태가 아닐경우 취소
			if(DuelX.StateBase.gameState == GameState.Account)
				return;

			if(_fuelCount < Content.FuelMaxCount)
			{
				System.DateTime nowTime = System.DateTime.UtcNow;
				System.DateTime lastTime = System.Convert.ToDateTime(Profile.instance.lastGetPlayCountTime);

				double elapsedSecondTime = (nowTime - lastTime).TotalSeconds;
				int countDelayTime = (int)(elapsedSecondTime / (double)_addCountDelaySecond);
				
				AddTimePlayCount(countDelayTime);
				if(_fuelCount < Content.FuelMaxCount)
				{
					lastTime = lastTime.AddSeconds(countDelayTime * _addCountDelaySecond);
					Profile.instance.lastGetPlayCountTime = lastTime.ToString("yyyy-MM-dd HH:mm:ss");
					_addNextTime = (int)(_addCountDelaySecond - ((float)elapsedSecondTime  - countDelayTime * _addCountDelaySecond));
				}
				else
				{
					_addNextTime = 0;
				}
			}
		}
	}
}
