/*
 * Picks one daily mission per calendar day, keeps its kind, progress, reward flag and start stamp
 * in player preferences, and hands out a random reward once the mission is done. Init must run
 * before GetReward or the two properties are used, because Init is what creates the current
 * mission object. Init either rolls a new kind through SetNewDailyMission, which resets the saved
 * progress keys, or restores the saved kind; SetDailyMission then builds the matching subclass
 * from those keys. GetReward checks for completion, calls GiveReward and then marks the mission,
 * so it pays out once.
 */
using UnityEngine;
using System;

public class DailyMissionSystem : MonoBehaviour
{
    static DailyMissionSystem _instance;

    DailyMissionBase _currentDailyMission;
    DailyMission     _currentDailyMissionKind;

    /// <summary>
    /// Creates a GameObject carrying this component on first access. Unity's overloaded == also
    /// treats a destroyed component as null, so a destroyed instance is replaced by a new one.
    /// </summary>
    public static DailyMissionSystem instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("DailyMissionSystem").AddComponent<DailyMissionSystem>();
            }
            return _instance;
        }
    }

    public void Init()
    {
        string _savedTime = PlayerPrefs.GetString("DailyMsTime");
        if (_savedTime == string.Empty)
        {
            SetDailyMission(SetNewDailyMission());
        }
        else
        {
            // Worked example: SetNewDailyMission saves a midnight stamp, and _cDt is today's
            // midnight. A stamp from yesterday therefore gives a span of 1 day and a new mission,
            // while a stamp from today gives 0 days and the saved kind is restored.
            DateTime _saveDt  = Convert.ToDateTime(_savedTime);
            DateTime _curDt   = DateTime.Now;
            DateTime _cDt     = new DateTime(_curDt.Year ,_curDt.Month ,_curDt.Day,0,0,0);

            TimeSpan _dtSpan = _cDt - _saveDt;
            if (_dtSpan.Days > 0)
            {
                SetDailyMission(SetNewDailyMission());
            }
            else
            {
                SetDailyMission((DailyMission)PlayerPrefs.GetInt("DailyMsKind"));
            }
        }
    }

    DailyMission SetNewDailyMission()
    {
        // Stores today's midnight rather than the current time, so the comparison in Init counts
        // whole calendar days. The count and reward keys are cleared here before SetDailyMission
        // reads them back.
        PlayerPrefsElite.SetString("DailyMsTime", new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,0,0,0).ToString("yyyy-MM-dd HH:mm:ss"));
        PlayerPrefsElite.SetInt("DailyMsCount"   ,0);
        PlayerPrefsElite.SetInt("DailyMsGetRwd" ,0);
        // Integer Random.Range excludes its upper bound, so the kind is 0 to 9: ten values for the
        // ten cases in SetDailyMission.
        int _myKind = UnityEngine.Random.Range(0,10); 
        PlayerPrefsElite.SetInt("DailyMsKind"    ,_myKind);
        return (DailyMission)_myKind;
    }

    void SetDailyMission(DailyMission dailyMSKind)
    {
        _currentDailyMissionKind = dailyMSKind;
        // Targets are fixed per kind: 10 for EnemyKillCount, 3 for StageClearCount, UseBreak and
        // UseBooster, and 1 for the rest. A value outside these cases leaves _currentDailyMission
        // unchanged, which is null on the first call.
        switch (dailyMSKind)
        {
            case DailyMission.EnemyKillCount    : _currentDailyMission = new EnemyKillCount    (10,PlayerPrefs.GetInt("DailyMsGetRwd") == 0 ? false : true,PlayerPrefs.GetInt("DailyMsCount")); break;
            case DailyMission.StageClearCount   : _currentDailyMission = new StageClearCount   ( 3,PlayerPrefs.GetInt("DailyMsGetRwd") == 0 ? false : true,PlayerPrefs.GetInt("DailyMsCount")); break;
            case DailyMission.PlayerLevelUp     : _currentDailyMission = new PlayerLevelUp     ( 1,PlayerPrefs.GetInt("DailyMsGetRwd") == 0 ? false : true,PlayerPrefs.GetInt("DailyMsCount")); break;
            case DailyMission.GearLevelUp       : _currentDailyMission = new GearLevelUp       ( 1,PlayerPrefs.GetInt("DailyMsGetRwd") == 0 ? false : true,PlayerPrefs.GetInt("DailyMsCount")); break;
            case DailyMission.OpenLuckyGear     : _currentDailyMission = new OpenLuckyGear     ( 1,PlayerPrefs.GetInt("DailyMsGetRwd") == 0 ? false : true,PlayerPrefs.GetInt("DailyMsCount")); break;
            case DailyMission.BuyShopGear       : _currentDailyMission = new BuyShopGear       ( 1,PlayerPrefs.GetInt("DailyMsGetRwd") == 0 ? false : true,PlayerPrefs.GetInt("DailyMsCount")); break;
            case DailyMission.UseBreak          : _currentDailyMission = new UseBreak          ( 3,PlayerPrefs.GetInt("DailyMsGetRwd") == 0 ? false : true,PlayerPrefs.GetInt("DailyMsCount")); break;
            case DailyMission.UseBooster        : _currentDailyMission = new UseBooster        ( 3,PlayerPrefs.GetInt("DailyMsGetRwd") == 0 ? false : true,PlayerPrefs.GetInt("DailyMsCount")); break;
            case DailyMission.UseSkill          : _currentDailyMission = new UseSkill          ( 1,PlayerPrefs.GetInt("DailyMsGetRwd") == 0 ? false : true,PlayerPrefs.GetInt("DailyMsCount")); break;
            case DailyMission.PlayAssemble      : _currentDailyMission = new PlayAssemble      ( 1,PlayerPrefs.GetInt("DailyMsGetRwd") == 0 ? false : true,PlayerPrefs.GetInt("DailyMsCount")); break;
        }
    }

    public bool GetReward()
    {
        // The reward is paid before the flag is set, and the flag makes every later call return
        // false until a new mission resets DailyMsGetRwd.
        if (_currentDailyMission.IsMissionFinish() && !_currentDailyMission.isReward)
        {
            GiveReward(_currentDailyMissionKind);
            _currentDailyMission.GetReward();
            return true;
        }
        return false;
    }

    void GiveReward(DailyMission dailyMsKind)
    {
        // Worked example: a finished StageClearCount mission gets a multiplier of 3, so a roll of
        // 1 pays 200 * 3 = 600 gold. UseBreak, UseBooster and UseSkill match no case and keep the
        // multiplier of 1.
        int _greatBonus = 1;

        switch(dailyMsKind)
        {
            case DailyMission.EnemyKillCount    :
            case DailyMission.StageClearCount   :
            case DailyMission.PlayAssemble      :
                _greatBonus = 3;
                break;
            case DailyMission.PlayerLevelUp     :
            case DailyMission.GearLevelUp       :
            case DailyMission.OpenLuckyGear     :
            case DailyMission.BuyShopGear       :
                _greatBonus = 2;
                break;
        }

        // Range(0,5) yields 0 to 4, one value for each reward case below, so every roll pays
        // something.
        int    _randomValue = UnityEngine.Random.Range(0,5);
        switch (_randomValue)
        {
            case 0  :   MoneySystem.instance.AddMoney(MoneyKind.Jewel     , 5 * _greatBonus); MessageBox.instance.YesNoPopup("\nReward " + (5 * _greatBonus) + " Jewel",string.Empty,TextLanguage.GetText("Identify"),null,null,NGUIText.Alignment.Center,40,"ShopIcon_J3"      ); break;
            case 1  :   MoneySystem.instance.AddMoney(MoneyKind.Gold      ,200 * _greatBonus); MessageBox.instance.YesNoPopup("\nReward " + (200 * _greatBonus) + " Gold",string.Empty,TextLanguage.GetText("Identify"),null,null,NGUIText.Alignment.Center,40,"ShopIcon_G4"      ); break;
            case 2  :   FuelSystem.instance.AddPlayCount(         1 * _greatBonus);    MessageBox.instance.YesNoPopup("\nReward " + (1 * _greatBonus) + " Fuel",string.Empty,TextLanguage.GetText("Identify"),null,null,NGUIText.Alignment.Center,40,"ShopIcon_B4"      ); break;
            case 3  :   ItemManager.instance.AddItemCount(NewItemKind.Exp70              ,1 * _greatBonus);  MessageBox.instance.YesNoPopup("\nReward " +(1 * _greatBonus) + " Exp Item",string.Empty,TextLanguage.GetText("Identify"),null,null,NGUIText.Alignment.Center,40,"item_ExpItem"      ); break;
            case 4  :   ItemManager.instance.AddItemCount(NewItemKind.Workmanship70        ,1 * _greatBonus);  MessageBox.instance.YesNoPopup("\nReward " +(1 * _greatBonus) + " Workmanship Item",string.Empty,TextLanguage.GetText("Identify"),null,null,NGUIText.Alignment.Center,40,"item_WorkmanshipItem"      ); break;
        }
    }

    public DailyMissionBase dailyMission
    {
        get
        {
            return _currentDailyMission;
        }
    }

    public DailyMission dailyMissionKind
    {
        get
        {
            return _currentDailyMissionKind;
        }
    }
}
