/*
 * Manages a fighter's missile launcher. Update reloads ammunition on a timer and, while firing is
 * switched on, spawns one pooled missile per fire delay, each set up at the launcher's position
 * with the owner and the current target. Init must run first: it sets the owner, the ammunition
 * limits and the timers that Update relies on, and SetTarget supplies the target passed to each
 * missile. Every ammunition change notifies missileCountUpdateCallback with the current and
 * maximum counts. FireEventMissile fires a separate timed burst by coroutine that neither needs
 * nor uses up ammunition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Brasavel;

namespace DuelX
{
    public class Launcher : MonoBehaviour
    {
        string[] _missilePrefabName = new string[] { BulletKind.NormalMissile.ToString() };
        int _missileMaxCount = 5;
        
        public Transform _thisTrans;
        
        Fighter _target;
        Fighter _player;

        int _currentMissileCount;
        int _missileMinCount;

        float _reloadTime = 3.0f; // 미사일 재장전시간
        float _currentReloadTime;

        float _fireDelay = 0.2f; // 미사일 nWay 발사시 딜레이
        float _currentFireDelay;

        bool _isFire;

        /// <summary>
        /// Receives (current, max) after each reload step and each change made through
        /// SetCurrentMissileCount; when null, nothing is notified.
        /// </summary>
        public MissileCountEvent missileCountUpdateCallback;

        public delegate void MissileCountEvent(int currentCount, int maxCount);

        public int currentMissileCount
        {
            get{ return _currentMissileCount; }
        }

        void Awake()
        {
            _thisTrans = transform;
        }

        void Update()
        {
            // Reloads one missile every 3 s while below the cap. From empty it jumps straight to
            // _missileMinCount.
            if(_currentMissileCount < _missileMaxCount)
            {
                _currentReloadTime += Time.deltaTime;

                if(_currentReloadTime >= _reloadTime)
                {
                    // Example with min 2 and max 5: from empty, the first reload after 3 s gives
                    // 2, then 3, 4 and 5 follow every 3 s; at the cap the timer is left at zero.
                    _currentReloadTime = 0f;

                    if (_currentMissileCount == 0)
                    {
                        _currentMissileCount = _missileMinCount;
                    }
                    else
                    {
                        _currentMissileCount += 1;
                    }

                    if (missileCountUpdateCallback != null)
                    {
                        missileCountUpdateCallback(_currentMissileCount, _missileMaxCount);
                    }
                }
            }

            // The delay counter grows only until it reaches 0.2 s, and a shot can go out on a
            // later frame once it has. Held fire therefore gives roughly one missile per 0.2 s,
            // and each shot resets the counter.
            if(_currentFireDelay < _fireDelay)
            {
                _currentFireDelay += Time.deltaTime;
            }
            else if(_isFire && _currentMissileCount > 0)
            {
                GameObject o;

                // Owners tagged Enemy pick a random entry from the prefab list; any other owner
                // uses the first entry.
                if(_player.tag == "Enemy")
                    o = PoolingSystem.Instance.InstantiateAPS(_missilePrefabName[Random.Range(0, _missilePrefabName.Length)]);
                else
                    o = PoolingSystem.Instance.InstantiateAPS(_missilePrefabName[0]);

                Bullet missile = o.GetComponent<Bullet>();
                missile.Init(_thisTrans.position, _player, _target, SkillType.Induction);

                // Decrements first, then stores the new value and notifies the listener.
                SetCurrentMissileCount(_currentMissileCount-=1);

                _currentFireDelay = 0f;
            }
        }

        public void Fire(bool isFire)
        {
            _isFire = isFire;
        }

        public void FireEventMissile(string missileName, int missileCount, float fireDelay, SkillType skillType)
        {
            if(enabled)
            {
                // The burst is skipped entirely while this component is disabled.
                StartCoroutine(EventMissile(missileName, missileCount, fireDelay, skillType));
            }
        }

        IEnumerator EventMissile(string missileName, int missileCount, float fireDelay, SkillType skillType)
        {
            for (int i = 0; i < missileCount; i++)
            {
                GameObject obj = PoolingSystem.Instance.InstantiateAPS(missileName);
                Bullet missile = obj.GetComponent<Bullet>();
                missile.Init(_thisTrans.position, _player, _target, skillType);

                // Waits after each spawn, including the last, so a burst of n missiles takes about
                // n times fireDelay.
                yield return new WaitForSeconds(fireDelay);
            }
        }

        void SetCurrentMissileCount(int missileCount)
        {
            _currentMissileCount = missileCount;

            if (missileCountUpdateCallback != null)
            {
                missileCountUpdateCallback(_currentMissileCount, _missileMaxCount);
            }
        }

        public string[] missilePrefabName
        {
            get { return _missilePrefabName; }
            set { _missilePrefabName = value; }
        }

        
        public void Init(Fighter player)
        {
            _player = player;
            _missileMinCount = player.planeInfo.totalMissileMinimum;
            _missileMaxCount = player.planeInfo.totalMissileFullCount;

            // Starts with a full magazine and notifies the listener, so a display shows the
            // starting count.
            SetCurrentMissileCount(_missileMaxCount);

            _currentReloadTime = 0.0f;
            // Setting the delay counter to its limit lets the first shot go out on the first frame
            // that firing is on.
            _currentFireDelay = _fireDelay;

            _isFire = false;
        }

        public void SetTarget(Fighter target)
        {
            _target = target;
        }

        string GetRandomNormalMissile()
        {
            if(Random.Range(0, 100) < 80)
            {
                return BulletKind.AroundPointMissile.ToString();
            }

            if(Random.Range(0, 4) < 3)
            {
                return BulletKind.NormalMissile.ToString();
            }
            else
            {
                return BulletKind.FireBlindlyMissile.ToString();
            }
        }

    }
}
