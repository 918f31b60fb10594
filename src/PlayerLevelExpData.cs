/*
 * Holds the player's level, total experience and experience within the current level, deriving
 * level and in-level experience from total experience through LevelExpData queries over the table
 * that InitEXPTable hands to it. Total experience is set from saved local or cloud data, from a
 * server reply, or raised by AddExp; InitPlayerExp and AddExp also copy it into
 * Profile.experience.
 */
using System.Collections.Generic;
using UnityEngine;
using Brasavel;

public class PlayerLevelExpData : MonoBehaviour {
    private static PlayerLevelExpData _instance = null;

    private int _level = 0;
    private double _totalExp = 0;
    private double _currentLevelExp = 0;

    public static PlayerLevelExpData instance
    {
        get
        {
            if(_instance == null)
            {
                // Reuses a component already present in the scene before creating a new host
                // object.
                _instance = GameObject.FindObjectOfType<PlayerLevelExpData>();
                if(_instance == null)
                {
                    _instance = new GameObject("PlayerLevelExpData").AddComponent<PlayerLevelExpData>();
                }
            }
            return _instance;
        }
    }

    public void InitEXPTable(Dictionary<string, object> expTableJson)
    {
        Dictionary<string, object> infoJson = expTableJson["DualX_Design_Database - D_Exp"] as Dictionary<string, object>;
        double[,] expTable = new double[infoJson.Count, 2];
        // Rows must be keyed "1" up to the row count with no gaps, or the lookup throws; row i
        // holds key i+1, with ScopeExp in column 0 and TotalExp in column 1, each parsed from a
        // string.
        for (int i = 0; i < infoJson.Count; ++i)
        {
            Dictionary<string, object> infoData = infoJson[(i + 1).ToString()] as Dictionary<string, object>;
            expTable[i, 0] = double.Parse((string)infoData["ScopeExp"]);
            expTable[i, 1] = double.Parse((string)infoData["TotalExp"]);
        }
        LevelExpData.SetExpTable(expTable);
    }
    public void InitPlayerExpLocalAndCloudData(double playerExp)
    {
        _totalExp = playerExp;
        _level = LevelExpData.GetCurrentLevel(playerExp);
        _currentLevelExp = LevelExpData.GetCurrentLevelExp(_level, _totalExp);
    }
	public void InitPlayerExp(Dictionary<string, object> json)
    {
		if (json.ContainsKey("Exp"))
		{
            // Unboxing requires the stored value to be a long; any other boxed numeric type throws
            // InvalidCastException.
            _totalExp = (long)json["Exp"];
            _level = LevelExpData.GetCurrentLevel(_totalExp);
            _currentLevelExp = LevelExpData.GetCurrentLevelExp(_level, _totalExp);
        }
        else
		{
            // With no saved experience the player starts at zero, and both the experience and the
            // resulting level are written back, which needs a GAMEID entry in the same json.
            _totalExp = 0;
            _level = LevelExpData.GetCurrentLevel(_totalExp);
            _currentLevelExp = LevelExpData.GetCurrentLevelExp(_level, _totalExp);

            JSONNetworkSystem.Instance.DataSet("Exp", "0", json["GAMEID"].ToString(), false, null);
            JSONNetworkSystem.Instance.DataSet("Level", _level.ToString(), json["GAMEID"].ToString(), true, null);
        }
        Profile.instance.experience = _totalExp;
    }

    public void AddExp(double addExp)
    {
        // At the maximum level the call returns early, so neither Profile nor the daily mission is
        // updated.
        if(_level >= LevelExpData.GetMaxLevel())
        {
            return;
        }
        _totalExp += addExp;
        // 최대 경험치 제한
        if (_totalExp > LevelExpData.GetMaxTotalExp())
        {
            _totalExp = LevelExpData.GetMaxTotalExp();
        }
        Profile.instance.experience = _totalExp;
        int newLevel = LevelExpData.GetCurrentLevel(_totalExp);
        if(newLevel != _level)
        {
            // Reports the number of levels gained, e.g. rising from level 3 to 5 reports 2.
            DailyMissionSystem.instance.dailyMission.AddPlayerLevelUp(newLevel - _level);
            _level = newLevel;
        }
        _currentLevelExp = LevelExpData.GetCurrentLevelExp(_level, _totalExp);
    }
    public int level
    {
        get { return _level; }
    }
    public double totalExp
    {
        get { return _totalExp; }
    }
    public double currentLevelExp
    {
        get { return _currentLevelExp; }
    }
    public double nextLevelNeedExp
    {
        get { return LevelExpData.GetNextLevelNeedExp(_level); }
    }


    private void ResultDataAddExp(Dictionary<string, object> json)
    {
        if (json == null)
        {
            // A null reply only shows the network error message and leaves all values unchanged.
            MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNetworkError"), Color.white, null, 0f, 40);
            return;
        }

        // RET must be a boxed bool; VALUE is parsed from its string form.
        bool isRet = (bool)json["RET"];
        // 성공
        if (isRet)
        {
            _totalExp = double.Parse(json["VALUE"].ToString());
            _level = LevelExpData.GetCurrentLevel(_totalExp);
            _currentLevelExp = LevelExpData.GetCurrentLevelExp(_level, _totalExp);
        }
        // 실패
        else
        {
            // 서버에 데이터가 없는 경우
            if (json["RCODE"].ToString() == "-105")
            {
                // For this code the values reset to zero and only the experience is written back;
                // any other failure code leaves them unchanged.
                _totalExp = 0;
                _level = LevelExpData.GetCurrentLevel(_totalExp);
                _currentLevelExp = LevelExpData.GetCurrentLevelExp(_level, _totalExp);

                JSONNetworkSystem.Instance.DataSet("Exp", "0", json["GAMEID"].ToString(), false, null);
            }
        }
    }
}
