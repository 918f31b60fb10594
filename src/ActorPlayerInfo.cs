/*
 * Holds the settings of one AI-controlled opponent: its level, the key for its localized name, its
 * plane data, AI pattern, favourite skill and four movement and timing values. Values are set at
 * construction and read through getters. Only the name key and the plane can be replaced
 * afterwards.
 */
using UnityEngine;

public class ActorPlayerInfo
{
    
    private int _actorlevel;
    private string _actorNameKey;
    private PlaneInfo _planeInfo;
    private AIType _aiPatern;
    private SkillKind _favoriSkill;
    private float _moveArea;
    private float _defencePhaseTime;
    private float _markPhaseTime;
    private float _moveRange;
    
    /// <summary>
    /// Copy constructor. The plane goes through PlaneInfo's own copy constructor, so this instance
    /// gets a new PlaneInfo object. All other fields are value types or strings assigned directly.
    /// </summary>
    public ActorPlayerInfo(ActorPlayerInfo actroPlayerInfo)
    {
        _actorlevel = actroPlayerInfo.level;
        _actorNameKey = actroPlayerInfo._actorNameKey;
        _planeInfo = new PlaneInfo(actroPlayerInfo._planeInfo);
        _aiPatern = actroPlayerInfo._aiPatern;
        _favoriSkill = actroPlayerInfo._favoriSkill;
        _moveArea = actroPlayerInfo._moveArea;
        _defencePhaseTime = actroPlayerInfo._defencePhaseTime;
        _markPhaseTime = actroPlayerInfo._markPhaseTime;
        _moveRange = actroPlayerInfo._moveRange;
    }
    
    /// <summary>
    /// The parameters run moveArea, moveRange, defencePhaseTime, markPhaseTime, which is not the
    /// field order, so positional callers must follow this signature.
    /// </summary>
    public ActorPlayerInfo(int playerLevel, string playerNameKey, PlaneInfo planeInfo, AIType aiPatern, 
                    SkillKind favoriSkill, float moveArea, float moveRange, float defencePhaseTime, float markPhaseTime)
    {
        _actorlevel = playerLevel;
        _actorNameKey = playerNameKey;
        _planeInfo = new PlaneInfo(planeInfo);
        _aiPatern = aiPatern;
        _favoriSkill = favoriSkill;
        _moveArea = moveArea;
        _defencePhaseTime = defencePhaseTime;
        _markPhaseTime = markPhaseTime;
        _moveRange = moveRange;
    }
    
    public int level
    {
        get
        {
            return _actorlevel;
        }
    }
    
    public string name
    {
        get
        {
            // Resolved through TextLanguage on every read, so the result follows the current
            // language instead of being cached.
            return TextLanguage.GetText(_actorNameKey);
        }
    }
    
    public void SetActorNameKey(string nameKey)
    {
        _actorNameKey = nameKey;
    }
    
    public PlaneInfo planeInfo
    {
        get
        {
            return _planeInfo;
        }
    }
    
    /// <summary>
    /// Unlike both constructors, this stores the given instance itself, so later changes the caller
    /// makes to it show through planeInfo.
    /// </summary>
    public void SetPlaneInfo(PlaneInfo planeInfo)
    {
        _planeInfo = planeInfo;
    }
    
    public AIType aiPatern
    {
        get
        {
         return _aiPatern;
        }
    }
    
    public SkillKind favoriSkill
    {
        get
        {
            return _favoriSkill;
        }
    }
    
    public float moveArea
    {
        get
        {
            return _moveArea;
        }
    }
    
    public float defencePhaseTime
    {
        get
        {
            return _defencePhaseTime;
        }
    }
    
    public float markPhaseTime
    {
        get
        {
            return _markPhaseTime;
        }
    }

    public float moveRange
    {
        get
        {
            return _moveRange;
        }
    }
}
