/*
 * Throws a mine from its spawn point to a randomized spot ahead, then arms it as a proximity
 * trigger against one fighter. Init must run before the first FixedUpdate, because it caches the
 * transform and sets up the flight. State 0 is the flight and state 1 the armed mine. The mine
 * returns to the pool either on a hit or when the LifeTime coroutine ends.
 */
using UnityEngine;
using System.Collections;
using DuelX;

public class SkyMine : MonoBehaviour
{
    public GameObject _mineAreaGUI;

    Transform _thisTrans;
    Fighter _player;
    float _mineRadius;
    Fighter _target;

    Vector3 _installPoint;
    Vector3 _moveDir;
    float _moveSpeed;

    int _state;

    public LayerMask _layer; //지뢰 폭발 조건이 될 레이어.

    public SkyMine()
	{
	}

    public void Init(Fighter player,float mineRadius,float predictionTime,float lifeTime,Vector3 standardPoint)
    {
        _player = player;
        _target = player.target;
        _mineRadius = mineRadius;
        _mineAreaGUI.transform.localScale = Vector3.one * mineRadius * 2;
        _mineAreaGUI.SetActive(false);
        _thisTrans = transform;
        _state = 0;
        float randomRadius = mineRadius * 4;
        // x and y are randomized by up to four mine radii each way, and z is pushed ahead by the
        // player's speed times predictionTime. For example, speed 20 with 1.5 s gives 30 units.
        _installPoint = standardPoint + new Vector3(Random.Range(-randomRadius, randomRadius), Random.Range(-randomRadius, randomRadius), player._currentSpeed * predictionTime);
        _moveDir = (_installPoint- _thisTrans.position).normalized;
        // The speed equals the whole distance, so the mine covers the trip in about one second of
        // fixed steps.
        _moveSpeed = (_installPoint - _thisTrans.position).magnitude;
        StartCoroutine(LifeTime(lifeTime));
    }
    void FixedUpdate()
    {
        switch (_state)
        {
            case 0:
                _thisTrans.position += _moveDir * _moveSpeed * Time.fixedDeltaTime;
                if ((_installPoint - _thisTrans.position).sqrMagnitude <= 1)
                {
                    _state = 1;
                    _mineAreaGUI.SetActive(true);
                }
                break;
            case 1:
                Collider[] targetcol = Physics.OverlapSphere(_thisTrans.position, _mineRadius, _layer);
                if (targetcol.Length > 0)
                {
                    for (int i = 0; i < targetcol.Length; i++)
                    {
                        Fighter f = targetcol[i].GetComponent<Fighter>();
                        if (_target == null || f == null)
                        {
                            continue;
                        }
                        // Only the target captured in Init triggers the mine; other fighters
                        // inside the sphere are ignored.
                        if (f == _target)
                        {
                            f.Damage(_player, 1);
                            PoolingSystem.Instance.InstantiateAPS("MineExplosionSprite", _thisTrans.position, Quaternion.identity);
                            gameObject.DestroyAPS();
                        }
                    }

                }
                break;
        }
    }
    IEnumerator LifeTime(float lifeTime)
    {
        yield return new WaitForSeconds(lifeTime);
        gameObject.DestroyAPS();
    }
}
