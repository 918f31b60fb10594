/*
 * Abstract base that holds one daily mission's target count, current progress and reward-claimed
 * flag. Subclasses override the single Add callback that matches their kind, and every other
 * callback stays an empty no-op, so callers can forward each game event to whichever mission is
 * current.
 */
using UnityEngine;

public abstract class DailyMissionBase
{
    protected int  _maxCount;
    protected bool _isReward;
    protected int  _curCount;
    
//******************************************************
// Init
    protected DailyMissionBase(int maxCount,bool isReward,int curCount)
    {
        _maxCount = maxCount;
        _isReward = isReward;
        _curCount = curCount;
    }

    /// <summary>
    /// Exact equality works because the subclasses in DailyMissionManager cap _curCount at
    /// _maxCount after each add.
    /// </summary>
    public bool IsMissionFinish()
    {
        if (_curCount == _maxCount)
            return true;
        return false;
    }

    public bool isReward
    {
        get
        {
            return _isReward;
        }
    }

    public int maxCount
    {
        get
        {
            return _maxCount;
        }
    }

    public int count
    {
        get
        {
            return _curCount;
        }
    }

    /// <summary>
    /// Marks the reward as taken in memory and stores the flag as 1 under DailyMsGetRwd, which
    /// SetDailyMission reads back to rebuild isReward.
    /// </summary>
    public void GetReward()
    {
        _isReward = true;
        PlayerPrefsElite.SetInt("DailyMsGetRwd" , 1);
    }
    

//******************************************************
// Mission CallBack
    public virtual void AddEnemyKillCount(int count)
    {
    }

    public virtual void AddStageClearCount(int count)
    {
    }

    public virtual void AddPlayerLevelUp(int count)
    {
    }

    public virtual void AddGearLevelUp(int count)
    {
    }

    public virtual void AddOpenLuckyGear(int count)
    {
    }

    public virtual void AddBuyShopGear(int count)
    {
    }

    public virtual void AddUseBreak(int count = 1)
    {
    }

    public virtual void AddUseBooster(int count = 1)
    {
    }

    public virtual void AddUseSkill(int count = 1)
    {
    }

    public virtual void AddPlayAssemble(int count)
    {
    }
}
