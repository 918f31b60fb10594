/*
 * Tracks the local player's fighter and the enemy fighters of a match in one dictionary keyed by
 * each fighter's planeInfo, with a separate list naming which keys are enemies and a counter of
 * enemies still alive. Callers register the player through the player setter and enemies through
 * AddEnemy, then query or command the enemies as a group. When the player's fighter is destroyed,
 * DestroyFighter stores an offset behind the frontmost enemy, and GetPlayerStartPoint later turns
 * that offset back into a world position.
 */
using UnityEngine;
using System.Collections.Generic;
using DuelX;
using Brasavel;

public class PlayFighterManager : MonoBehaviour
{
    /// <summary>
    /// Created on first access through instance by building a new host object; no existing object
    /// in the scene is looked up.
    /// </summary>
    private static PlayFighterManager _instance;
    private PlaneInfo _playerPlaneInfo;
    private Dictionary<PlaneInfo, FighterPlayInfo> _playerList = new Dictionary<PlaneInfo, FighterPlayInfo>();
    private List<PlaneInfo> _enemyPlaneInfos = new List<PlaneInfo>();
    private int _lifeEnemyCount = 0;
    /// <summary>
    /// After DestroyFighter handles the player, x and y hold where the player was destroyed and z
    /// holds an offset from the frontmost enemy rather than a position.
    /// </summary>
    private Vector3 _playerLastPoint;

    public Vector3 GetPlayerStartPoint()
    {
        // Picks the enemy with the greatest z and adds its z to the stored offset, writing the sum
        // back into the field; with no live enemies the stored point is returned unchanged.
        // Example: offset -60 and frontmost enemy at z 130 give z 70.
        List<Fighter> enemyList = this.enemys;

        if (enemyList.Count > 0)
        {
            Fighter wingMan = enemyList[0];
            if (enemyList.Count > 1)
            {
                for (int i = 1; i < enemyList.Count; ++i)
                {
                    if (wingMan.thisTrans.position.z < enemyList[i].thisTrans.position.z)
                    {
                        wingMan = enemyList[i];
                    }
                }
            }
            _playerLastPoint.z = wingMan.thisTrans.position.z + _playerLastPoint.z;
        }
        return _playerLastPoint;
    }

    public static PlayFighterManager instance
    {
        get
        {
            if(_instance == null)
			{
                _instance = new GameObject("PlayFighterManager").AddComponent<PlayFighterManager>();
            }
            return _instance;
        }
    }

    public void Init()
    {
        _playerPlaneInfo = null;
        this._enemyPlaneInfos.Clear();
        if (this._playerList.Count > 0)
        {
            // Destroys the object of every registered fighter, player included, before the
            // dictionary is emptied.
            foreach (KeyValuePair<PlaneInfo, FighterPlayInfo> item in this._playerList)
            {
                Fighter fighter = item.Value.fighter;
                if (fighter != null)
                {
                    GameObject.Destroy(fighter.gameObject);
                }
            }
        }
        this._playerList.Clear();
    }
    public Fighter player
    {
        // Needs the setter to have run since Init, because a null key makes the dictionary lookup
        // throw.
        get { return _playerList[_playerPlaneInfo].fighter; }
        set 
        {
            // Replacing the player drops the old entry from the dictionary but does not destroy
            // its object.
            if (_playerPlaneInfo != null)
            {
                this._playerList.Remove(_playerPlaneInfo);
            }
            _playerPlaneInfo = value.planeInfo;
            value.tag = "Player";
            // Dictionary.Add throws if this planeInfo is already registered, for example as an
            // enemy.
            this._playerList.Add(_playerPlaneInfo, new FighterPlayInfo(value, Profile.instance.currentNickname, PlayerLevelExpData.instance.level));
        }
    }
    

    
    public List<Fighter> enemys
    {
        get
        {             
            List<Fighter> enemyList = new List<Fighter>();
            if (this._enemyPlaneInfos.Count == 0)
            {
                return enemyList;
            }
            // Entries whose fighter compares equal to null, as a destroyed Unity object does, are
            // skipped, so only fighters still present are returned.
            for (int i = 0; i < this._enemyPlaneInfos.Count; ++i)
            {
                Fighter enemy = this._playerList[this._enemyPlaneInfos[i]].fighter;
                if (enemy != null)
                {
                    enemyList.Add(enemy);
                }
            }
            return enemyList;
        }
    }

    public List<FighterPlayInfo> GetEnemyPlayInfos()
    {
        List<FighterPlayInfo> enemyList = new List<FighterPlayInfo>();
        if (this._enemyPlaneInfos.Count == 0)
        {
            return enemyList;
        }
        // Unlike enemys, this keeps entries whose fighter has already been destroyed.
        for (int i = 0; i < this._enemyPlaneInfos.Count; ++i)
        {
            enemyList.Add(this._playerList[this._enemyPlaneInfos[i]]);
        }
        return enemyList;
    }

    public void AddEnemy(Fighter fighter, FighterPlayInfo fighterPlayInfo = null)
    {
        fighter.tag = "Enemy";
        this._enemyPlaneInfos.Add(fighter.planeInfo);
        // Without play info the enemy is recorded with an empty name and level 0.
        if(fighterPlayInfo == null)  this._playerList.Add(fighter.planeInfo, new FighterPlayInfo(fighter, string.Empty, 0));
        else
		{
            this._playerList.Add(fighter.planeInfo, fighterPlayInfo);
            // The given info is attached to the fighter only when it has none yet.
            if (fighter._fighterPlayInfo == null) fighter._fighterPlayInfo = fighterPlayInfo;
        }
            
        _lifeEnemyCount++;
    }

	public void AddEnemy(Fighter fighter, ActorPlayerInfo actorInfo)
	{
        AddEnemy(fighter, new FighterPlayInfo(fighter, actorInfo.name, actorInfo.level));
	}

    public FighterPlayInfo GetPlaneInfoToFighterPlayInfo(PlaneInfo planeInfo)
    {
        return this._playerList[planeInfo];
    }
    public FighterPlayInfo playerPlayInfo
    {
        get { return _playerList[_playerPlaneInfo]; }
    }
    public void SetAllEnemyCondition(FighterState fighterState, Fighter attackTarget, bool enableLauncher)
    {

        if (this._enemyPlaneInfos.Count == 0)
        {
            return;
        }
        for (int i = 0; i < this._enemyPlaneInfos.Count; ++i)
        {
            // Destroyed enemies still listed outside PVP are skipped here.
            Fighter enemy = this._playerList[this._enemyPlaneInfos[i]].fighter;
            if (enemy != null)
            {
                enemy.state = fighterState;
                enemy.SetTarget(attackTarget);
                enemy.EnableLauncher(enableLauncher);
            }
        }
    }

    public void InitEnemyList()
    {
        
        if (this._enemyPlaneInfos.Count == 0)
        {
            return;
        }
        // Always takes index 0, destroying its object and removing its dictionary entry before
        // removing it from the list, until the list is empty.
        while(_enemyPlaneInfos.Count > 0)
		{
            Fighter enemy = this._playerList[this._enemyPlaneInfos[0]].fighter;
            if (enemy != null)
            {
                GameObject.Destroy(enemy.gameObject);
            }
            _playerList.Remove(_enemyPlaneInfos[0]);
            _enemyPlaneInfos.Remove(_enemyPlaneInfos[0]);
        }
        _lifeEnemyCount = 0;
    }

    public int lifeEnemyCount
    {
        get { return _lifeEnemyCount; }
    }
    public void DestroyFighter(Fighter fighter)
    {
        // Any fighter other than the player counts as an enemy and lowers the live count; only in
        // PVP missions are its list and dictionary entries removed, otherwise they remain and
        // enemys skips them once destroyed.
        if (this._playerPlaneInfo != fighter.planeInfo)
        {
            _lifeEnemyCount--;

            if(ScenarioManager.instance.currentMission.scenarioKind == ScenarioKind.PVP)
			{
                _enemyPlaneInfos.Remove(fighter.planeInfo);
                _playerList.Remove(fighter.planeInfo);
			}
        }
		else
		{
            _playerLastPoint = fighter.thisTrans.position;
            List<Fighter> enemyList = this.enemys;

            if (enemyList.Count > 0)
            {
                Fighter wingMan = enemyList[0];
                if (enemyList.Count > 1)
                {
                    for (int i = 1; i < enemyList.Count; ++i)
                    {
                        if (wingMan.thisTrans.position.z < enemyList[i].thisTrans.position.z)
                        {
                            wingMan = enemyList[i];
                        }
                    }
                }
                // The gap to the frontmost enemy is cut to whole steps of 15 by a cast that
                // truncates toward zero, and both branches yield a non-positive multiple: gap 60
                // gives 4 steps and -60, gap -20 gives -1 step and -15.
                _playerLastPoint.z = wingMan.thisTrans.position.z - fighter.thisTrans.position.z;

                float count = _playerLastPoint.z / 15;
                int steps = (int)count;
                if (_playerLastPoint.z > 0)
                {
                    _playerLastPoint.z = -15.0f * steps;
                }
                else
                {
                    _playerLastPoint.z = 15.0f * steps;
                }
            }
        }
        // Every path ends by destroying the fighter's object.
        GameObject.Destroy(fighter.gameObject);
    }
}
