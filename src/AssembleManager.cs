/*
 * Runs gear assembly: a main gear is chosen, two sub gears qualify it, and a random stat bonus
 * produces a result gear that is written back into the inventory. Calls must come in the order
 * SetMainGear, SetAssembleMode, Assemble, SetResultMainGear. SetAssembleMode reads the main gear's
 * assembleCount, and Assemble reports its result through the callback it stores in EventFunction.
 * The manager is a lazily created singleton that keeps this state between calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 기어 조립 매니져.
/// </summary>
public class AssembleManager : MonoBehaviour
{
    static private AssembleManager        _instance;

    private PlaneInfo                     _mainGear;
    private PlaneInfo                     _resultPlane;
    private AssembleMode                  _assembleMode;
    private List<PlaneInfo>               _subPlaneInfos = new List<PlaneInfo>();
    private bool                          _enableAssemble;

    
    /// <summary>
    /// 매니저 소멸.
    /// </summary>
    public void DestroyManager()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 인스턴 스.
    /// </summary>
    static public AssembleManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("AssembleManager").AddComponent<AssembleManager>();
            }

            return _instance;
        }
    }
    
    /// <summary>
    /// 조립시작전. 조건체크.
    /// </summary>
    public bool SetAssembleMode(List<PlaneInfo> subGears)
    {
        // Sub gears are stored as new PlaneInfo objects built from the given ones, and exactly two
        // are required. With two, assembly is enabled while the main gear's assembleCount is below
        // 5 (4 allows it, 5 does not), but the mode is set and true is returned either way. Any
        // other count returns false.
        _subPlaneInfos.Clear();
        for (int i = 0; i < subGears.Count; i++)
        {
            _subPlaneInfos.Add(new PlaneInfo(subGears[i]));
        }

        if (_subPlaneInfos.Count == 2)
        {
            if (_mainGear.assembleCount < 5)
                _enableAssemble = true;
            else
                _enableAssemble = false;

            _assembleMode = AssembleMode.Assemble;
            return true;
        }
        _enableAssemble = false;
        return false;
    }
    
    /// <summary>
    /// 조립 시작.
    /// </summary>
    public void Assemble(EventPlaneInfoResult callback)
    {
        EventFunction.assembleResultPlaneInfo = callback;
        // Only the Assemble mode runs the calculation. For any other mode the callback is stored
        // but never invoked.
        switch (_assembleMode)
        {
            case AssembleMode.Assemble:
                AssembleCalculator(_mainGear);
                break;
        }
    }
    
    /// <summary>
    /// 기어조립 일반/에이스 계산.
    /// </summary>
    public void AssembleCalculator(PlaneInfo mainGear)
    {
        PlaneInfo assemblePlaneInfo = new PlaneInfo(mainGear);

        // The result's assembleCount goes up by one after the bonus, so the doubled amounts in
        // GearAssembleCalculator apply from the second assembly on.
        assemblePlaneInfo = GearAssembleCalculator(mainGear);
        assemblePlaneInfo.assembleCount += 1;

        EventFunction.assembleResultPlaneInfo(assemblePlaneInfo);
    }

    /// <summary>
    /// 기어조립 최종 데이터 서버에 올림.
    /// </summary>
    public void UpdateResultPlaneData()
    {
        PlaneInventory planeinventory =PlaneInventory.instance;

        // The result is written under the UID the inventory gives the current main gear, replacing
        // that gear's data.
        int resultPlaneUID = planeinventory.PlaneInfoToUID(_mainGear);

            planeinventory.SetPlaneData(resultPlaneUID, _resultPlane);
    }

    public void SetMainGear(PlaneInfo planeInfo)
    {
        _mainGear = planeInfo;
        _subPlaneInfos.Clear();
        _resultPlane = null;
    }
    public PlaneInfo mainGear
    { 
        get{return _mainGear;} 
    }

    public List<PlaneInfo> subGears
    {
        get{return _subPlaneInfos;}
    }
    
    public void SetResultMainGear(PlaneInfo planeInfo)
    {
        _resultPlane = planeInfo;
        UpdateResultPlaneData();
    }

    public PlaneInfo resultGear
    { 
        get{return _resultPlane;} 
    }

    public AssembleMode assembleMode
    { 
        get{return _assembleMode;} 
    }

    public bool enableAssemble
    {
        get{return _enableAssemble;}
    }
    
    /// <summary>
    /// Draws 0 to 99 and returns the value of the first pair, in enumeration order, whose key is
    /// below the draw. If no key is, it returns the last pair's value, and default(T) for an empty
    /// dictionary. For example, keys 70, 30, 0 with a draw of 50 return the value stored at 30.
    /// </summary>
    T RandomToValue<T>(Dictionary<int, T> randDescendingOrder)
    {
        int rand = UnityEngine.Random.Range(0, 100);
        
        KeyValuePair<int, T> pastData = new KeyValuePair<int, T>();
        
        foreach (KeyValuePair<int, T> pair in randDescendingOrder)
        {
            pastData = pair;
            if(rand > pair.Key)
            {
                return pastData.Value;
            }
        }
        return pastData.Value;
    }
    
    public PlaneInfo GearAssembleCalculator(PlaneInfo mainGear)
    {
        PlaneInfo _assemblePlaneInfo = new PlaneInfo(mainGear);
        
        // The copy is always set to Red grade. A second upgradeStat slot is added when only one
        // exists, and slot 1 receives every assembly bonus.
        _assemblePlaneInfo.SetGearGrade(GearGrade.Red);

        if(_assemblePlaneInfo.upgradeStat.Count == 1)
            _assemblePlaneInfo.upgradeStat.Add(new PlaneStat());
        
        // Random.Range(0, 5) picks one of five cases, 0 to 4: HP, SP, missile minimum, missile
        // full count or skill cool-time bonus. Each case adds twice its first-assembly amount once
        // assembleCount is nonzero.
        switch(UnityEngine.Random.Range(0, 5))
        {
            case 0:

                        _assemblePlaneInfo.upgradeStat[1]._hp += mainGear.assembleCount != 0 ? 2 : 1;

                break;
            case 1:

                        _assemblePlaneInfo.upgradeStat[1]._sp += mainGear.assembleCount != 0 ? 30 : 15;

                break;
            case 2:

                    if(mainGear.assembleCount != 0)
                        _assemblePlaneInfo.upgradeStat[1]._missileMinimum += 2;
                    else
                        _assemblePlaneInfo.upgradeStat[1]._missileMinimum += 1;
                
                // If the missile minimum now exceeds the full count, the gap is rebalanced. For an
                // even gap, half moves across: full 0 and minimum 2 give a gap of -2, and both
                // become 1. For an odd gap, the whole gap moves: full 0 and minimum 1 give a gap
                // of -1, leaving minimum 0 and full 1.
                int subTmp = _assemblePlaneInfo.upgradeStat[1]._missileFullCount - _assemblePlaneInfo.upgradeStat[1]._missileMinimum;
                
                if(0 > subTmp)
                {
                    if(subTmp % 2 == 0)
                    {
                        int addTmp = Mathf.Abs(subTmp / 2);
                        
                        _assemblePlaneInfo.upgradeStat[1]._missileMinimum -= addTmp;
                        _assemblePlaneInfo.upgradeStat[1]._missileFullCount += addTmp;
                    }
                    else
                    {
                        _assemblePlaneInfo.upgradeStat[1]._missileMinimum += subTmp;
                        _assemblePlaneInfo.upgradeStat[1]._missileFullCount -= subTmp;
                    }
                    
                }
                
                break;
            case 3:
                
                        _assemblePlaneInfo.upgradeStat[1]._missileFullCount += mainGear.assembleCount != 0 ? 2 : 1;
                
                break;
            case 4:

                        _assemblePlaneInfo.upgradeStat[1]._skillCoolTimeBonus += mainGear.assembleCount != 0 ? 2 : 1;
                
                break;
        }
        
        return _assemblePlaneInfo;
    }
}
