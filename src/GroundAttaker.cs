/*
 * Runs a ground enemy fighter that stays a set distance ahead of its target on z and 15 units
 * below it, and fires pooled projectiles at it. Create builds and places the object and caches the
 * PlayFighterManager that Update uses to take the player as target when none is set. MoveUpdate
 * then pins the position to the target every call. SkyMineFire must be started as a coroutine by
 * the caller, MissileFire starts its own, and MissilePointFire fires everything at once.
 */
using System.Collections;
using DuelX;
using System;
using UnityEngine;

public class GroundAttaker : Fighter
{
    float _distance;
    PlayFighterManager _playFighterMgr;

    public float distance { get { return _distance; } set { _distance = value ; } }

    /// <summary>
    /// With the default distance of 20, the fighter starts at camera z plus 20 and y -15.
    /// </summary>
    public static GroundAttaker Create(Fighter attackTarget = null, float distance = 20)
    {
        FighterPlayInfo fpi = new FighterPlayInfo(new GameObject("AIGround").AddComponent<GroundAttaker>(), "AIGround", 1);
        GroundAttaker gAttaker = (GroundAttaker)fpi.fighter;
        gAttaker.tag = "Enemy";
        gAttaker._distance = distance;
        gAttaker.thisTrans.position = new Vector3(0, -15f, CamControl.camControl._thisTrans.GetPositionZ() + gAttaker._distance);
        gAttaker.SetTarget(attackTarget);
        gAttaker._playFighterMgr = PlayFighterManager.instance;

        return gAttaker;
    }

    void Start()
    {
    }

    void Update()
    {
        // The player may be null, so it is checked before being set as target.
        if (_attackTarget == null && _playFighterMgr.player != null)
        {
            SetTarget(_playFighterMgr.player);
        }
    }

    public IEnumerator SkyMineFire(int count)
    {
        if (target != null)
        {
            for (int i = 0; i < count; ++i)
            {
                // Target is checked again each round because it can be lost during the 0.1 s
                // waits; a skipped mine still costs the wait.
                if (target != null)
                {
                    // Each mine rises from 25 units below the target toward a random point within
                    // one unit of it.
                    GameObject missile = PoolingSystem.Instance.InstantiateAPS("SkyMine", target.thisTrans.position - new Vector3(0, 25f, 0), Quaternion.identity);
                    missile.GetComponent<SkyMine>().Init(this, 5, 5, 8, target.thisTrans.position + UnityEngine.Random.insideUnitSphere);
                }

                yield return new WaitForSeconds(0.1f);
            }
        }
	}

    public void MissileFire(int count, string missileName, float delay = 0)
    {
        StartCoroutine(OnMissileFire(count, missileName, delay));
    }

    IEnumerator OnMissileFire(int count, string missileName, float delay = 0)
    {
        if (target != null)
        {
            for (int i = 0; i < count; ++i)
            {
                GameObject obj = PoolingSystem.Instance.InstantiateAPS(missileName);
                Bullet missile = obj.GetComponent<Bullet>();
                missile.Init(_thisTrans.position, this, target, SkillType.Induction);

                yield return new  WaitForSeconds(delay);
            }
        }
    }

    public void MissilePointFire(int count, string missileName, Fighter centerPoint, Vector3 firePoint)
    {
        if (target == null)
        {
            return;
        }

        for (int i = 0; i < count; ++i)
        {
            GameObject obj = PoolingSystem.Instance.InstantiateAPS(missileName);
            Bullet missile = obj.GetComponent<Bullet>();
            // Every missile spawns in the same frame at centerPoint's position plus firePoint.
            missile.Init(centerPoint.thisTrans.position + firePoint, this, target, SkillType.Induction);
        }
    }

    public override void MoveUpdate()
    {
        if (target == null)
        {
            return;
        }

        Vector3 pos = _thisTrans.position;
        Vector3 targetPos = target.thisTrans.position;

        // Target at y 10 and z 100 with distance 20 gives y -5 and z 120; x is left unchanged.
        pos.y = targetPos.y - 15.0f;
        pos.z = target.thisTrans.position.z + _distance;

        _thisTrans.position = pos;
    }

    protected override void ControlUpdate(float deltaTime)
    {

    }

    public override void Retargetting()
    {
       
    }

    public override void SkillOn(int skillIndex)
    {

    }
}
