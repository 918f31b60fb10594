/*
 * Nine concrete daily missions, each overriding only the one progress callback that matches its
 * kind and inheriting empty versions of the rest, so an event forwarded to the current mission
 * advances it only when the kinds match. Every override follows the same steps: add the count, cap
 * the total at _maxCount, then write the capped total under the shared DailyMsCount key. One key
 * is enough because DailyMissionSystem keeps a single current mission and resets that key whenever
 * it picks a new one.
 */
using UnityEngine;


public class StageClearCount : DailyMissionBase
{
    public StageClearCount(int maxCount,bool isReward,int curCount) : base(maxCount,isReward,curCount)
    {
    }

    /// <summary>
    /// Worked example: with a target of 3 and 2 already done, adding 2 gives 4, which is capped to
    /// 3 and saved; this cap is what lets IsMissionFinish test with ==. A negative count has no
    /// lower bound and lowers the saved progress.
    /// </summary>
    public override void AddStageClearCount(int count)
    {
        _curCount += count;
        if (_curCount > _maxCount)
        {
           _curCount = _maxCount;
        }
        PlayerPrefsElite.SetInt("DailyMsCount" , _curCount);
    }
}

public class PlayerLevelUp : DailyMissionBase
{
    public PlayerLevelUp(int maxCount,bool isReward,int curCount) : base(maxCount,isReward,curCount)
    {
    }

    public override void AddPlayerLevelUp(int count)
    {
    	_curCount += count;
    	if (_curCount > _maxCount)
        {
           _curCount = _maxCount;
        }
        PlayerPrefsElite.SetInt("DailyMsCount" , _curCount);
    }
}

public class GearLevelUp : DailyMissionBase
{
    public GearLevelUp(int maxCount,bool isReward,int curCount) : base(maxCount,isReward,curCount)
    {
    }

    public override void AddGearLevelUp(int count)
    {
    	_curCount += count;
    	if (_curCount > _maxCount)
        {
           _curCount = _maxCount;
        }
        PlayerPrefsElite.SetInt("DailyMsCount" , _curCount);
    }
}

public class OpenLuckyGear : DailyMissionBase
{
    public OpenLuckyGear(int maxCount,bool isReward,int curCount) : base(maxCount,isReward,curCount)
    {
    }

    public override void AddOpenLuckyGear(int count)
    {
    	_curCount += count;
    	if (_curCount > _maxCount)
        {
           _curCount = _maxCount;
        }
        PlayerPrefsElite.SetInt("DailyMsCount" , _curCount);
    }
}

public class BuyShopGear : DailyMissionBase
{
    public BuyShopGear(int maxCount,bool isReward,int curCount) : base(maxCount,isReward,curCount)
    {
    }

    public override void AddBuyShopGear(int count)
    {
    	_curCount += count;
    	if (_curCount > _maxCount)
        {
           _curCount = _maxCount;
        }
        PlayerPrefsElite.SetInt("DailyMsCount" , _curCount);
    }
}

public class UseBreak : DailyMissionBase
{
    public UseBreak(int maxCount,bool isReward,int curCount) : base(maxCount,isReward,curCount)
    {
    }

    /// <summary>
    /// C# takes optional-argument defaults from the type a call is made through. A call through a
    /// DailyMissionBase reference gets count 1 by default, but a call through a UseBreak-typed
    /// reference must pass count, because this override declares no default. UseBooster and
    /// UseSkill behave the same way.
    /// </summary>
    public override void AddUseBreak(int count)
    {
    	_curCount += count;
    	if (_curCount > _maxCount)
        {
           _curCount = _maxCount;
        }
        PlayerPrefsElite.SetInt("DailyMsCount" , _curCount);
    }
}

public class UseBooster : DailyMissionBase
{
    public UseBooster(int maxCount,bool isReward,int curCount) : base(maxCount,isReward,curCount)
    {
    }

    public override void AddUseBooster(int count)
    {
    	_curCount += count;
    	if (_curCount > _maxCount)
        {
           _curCount = _maxCount;
        }
        PlayerPrefsElite.SetInt("DailyMsCount" , _curCount);
    }
}

public class UseSkill : DailyMissionBase
{
    public UseSkill(int maxCount,bool isReward,int curCount) : base(maxCount,isReward,curCount)
    {
    }

    public override void AddUseSkill(int count)
    {
    	_curCount += count;
    	if (_curCount > _maxCount)
        {
           _curCount = _maxCount;
        }
        PlayerPrefsElite.SetInt("DailyMsCount" , _curCount);
    }
}

public class PlayAssemble : DailyMissionBase
{
    public PlayAssemble(int maxCount,bool isReward,int curCount) : base(maxCount,isReward,curCount)
    {
    }

    public override void AddPlayAssemble(int count)
    {
    	_curCount += count;
    	if (_curCount > _maxCount)
        {
           _curCount = _maxCount;
        }
        PlayerPrefsElite.SetInt("DailyMsCount" , _curCount);
    }
}
