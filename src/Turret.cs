/*
 * A Fighter that aims by rotating _horizontalControl toward its attack target and fires pooled
 * bullets from its launchers in turn. MoveUpdate aims on every call. With _autoFire it also leads
 * the target along z and starts Fire when no volley is running and the target is within 60 units
 * on z. Fire and FireEvent share _isFire and _curLauncherIndex, cycle through the launchers
 * round-robin and show the muzzle flash for the first fifth of each delay. The control,
 * retargeting and skill overrides do nothing.
 */
using UnityEngine;
using System.Collections;
using DuelX;

public class Turret : Fighter {
    public Transform _horizontalControl;
    public Transform _verticalControl;

    public Transform[] _lauchers;
    public Transform _muzzle;

    public bool _autoFire;

    /// <summary>
    /// True while Fire or FireEvent runs, and MoveUpdate starts no new Fire while it is set.
    /// OnEnable clears it in case a coroutine stopped before reaching its end.
    /// </summary>
    bool _isFire = false;
    string _bulletName;
    int _curLauncherIndex = 0;

    protected override void ControlUpdate(float deltaTime) {

    }

    public override void Retargetting() {

    }

    public override void SkillOn(int skillIndex) {

    }

    void OnEnable() {
        _isFire = false;
    }

    void Start() {
        _thisTrans = transform;
        _bulletName = BulletKind.PlasmaGatlingGunBullet.ToString();
    }

    public override void MoveUpdate() {
        if (_attackTarget != null) {
            if (_autoFire) {
                Vector3 predictedPos = _attackTarget.thisTrans.position;
                Vector3 dist = predictedPos - _verticalControl.position;
                // Flight time assumes 100 units per second. A target 50 units away gives 0.5 s, so
                // the lead on z is speed × 0.5 × 2.
                float time = dist.magnitude / 100f;
                predictedPos.z += _attackTarget._currentSpeed * time * 2f;
                // The aim offset is taken from the turret root, while the flight time above was
                // measured from _verticalControl.
                dist = predictedPos - _thisTrans.position;
                // Since dist is not normalized, this skips aiming when the target lies more than
                // half a unit below the turret along its up axis.
                if (Vector3.Dot(_thisTrans.up, dist) > -0.5f) {
                    _horizontalControl.rotation = Quaternion.LookRotation(dist, _thisTrans.up);
                    if (!_isFire) {
                        if (Mathf.Abs(_thisTrans.position.z - _attackTarget.thisTrans.position.z) <= 60f) {
                            StartCoroutine(Fire(0.4f));
                        }
                    }
                }

            } else {
                Vector3 dist = _attackTarget.thisTrans.position - _verticalControl.position;
                if (Vector3.Dot(_thisTrans.up, dist) > -0.5f) {
                    _horizontalControl.rotation = Quaternion.LookRotation(dist, _thisTrans.up);
                }
            }
        }
    }

    public IEnumerator Fire(float delay) {
        _isFire = true;
        if (_attackTarget != null) {
            var obj = PoolingSystem.Instance.InstantiateAPS(_bulletName);
            MachinGunBullet missile = obj.GetComponent<MachinGunBullet>();
            missile.Init(_lauchers[_curLauncherIndex].position, this, _attackTarget, SkillType.StraightLine);
            missile.moveDir = _lauchers[_curLauncherIndex].forward;
            _muzzle.gameObject.SetActive(true);
            _muzzle.position = _lauchers[_curLauncherIndex].position;
            // With the delay of 0.4 used by MoveUpdate, the flash lasts 0.08 s and the rest 0.32
            // s, so shots come at most every 0.4 s.
            yield return new WaitForSeconds(delay * 0.2f);
            _muzzle.gameObject.SetActive(false);
            _curLauncherIndex++;
            // Wraps back to the first launcher after the last one.
            if (_curLauncherIndex >= _lauchers.Length) {
                _curLauncherIndex = 0;
            }
            yield return new WaitForSeconds(delay * 0.8f);
        }
        _isFire = false;
    }

    /// <summary>
    /// Fires up to bulletCount shots with the given kind and skill type, using the same flash and
    /// launcher timing as Fire. It stops early if the target is lost.
    /// </summary>
    public IEnumerator FireEvent(BulletKind bulletKind, SkillType skillType, int bulletCount, float delay) {
        _isFire = true;
        var bulletName = bulletKind.ToString();
        for (int index = 0; index < bulletCount; ++index) {
            if (_attackTarget == null) {
                break;
            }
            var obj = PoolingSystem.Instance.InstantiateAPS(bulletName);
            Bullet missile = obj.GetComponent<Bullet>();
            missile.Init(_lauchers[_curLauncherIndex].position, this, _attackTarget, skillType);
            _muzzle.gameObject.SetActive(true);
            _muzzle.position = _lauchers[_curLauncherIndex].position;
            yield return new WaitForSeconds(delay * 0.2f);
            _muzzle.gameObject.SetActive(false);
            _curLauncherIndex++;
            if (_curLauncherIndex >= _lauchers.Length) {
                _curLauncherIndex = 0;
            }
            yield return new WaitForSeconds(delay * 0.8f);
        }
        _isFire = false;
    }
}
