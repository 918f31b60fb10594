/*
 * Flies this object between random waypoints and an attack target, firing one shared missile when
 * lined up with the target. Each frame Update picks the current aim, eases the speed by distance
 * to it, moves forward and steers through Turning. Reaching a waypoint starts an attack if
 * attacking is enabled. Closing on the target ends the attack, and SetMoveTargetPoint draws a new
 * waypoint. Start must run first so the cached transform and the first waypoint exist.
 */
using UnityEngine;
using DuelX;
public class GearAnimation : MonoBehaviour
{
    public float _maxSpeed;
    public float _minSpeed;
    public float _turnSpeed;
    public float _moveAreaRadius;
    public Vector3 _moveAreaCenterPoint;
    public bool _enableAttack = true;

    public Transform _thisTrans;
    public float _currentSpeed; //속도.
    public Transform _attackTarget;
    public Vector3 _moveTargetPoint;
    public bool _isAttack;
    public float _reAttackDistance;

    bool _isPitch;
    public MissileAnimation _missile;

    void Start ()
    {
	    _thisTrans = transform;
        SetMoveTargetPoint();
	}
	
	void Update ()
    {
        float sqrDistance;
        if (_isAttack)
        {
            sqrDistance = (_attackTarget.position - _thisTrans.position).sqrMagnitude;
        }
        else
        {
            sqrDistance = (_moveTargetPoint - _thisTrans.position).sqrMagnitude;
        }
        // _minSpeed doubles as the arrival radius. With _minSpeed 5, anything within 5 units
        // (squared 25) counts as arrived and the speed eases toward 5; otherwise it eases toward
        // _maxSpeed, closing about 2·deltaTime of the gap each frame.
        if (sqrDistance <= _minSpeed*_minSpeed)
        {
            _currentSpeed = Mathf.Lerp(_currentSpeed, _minSpeed, Time.deltaTime*2);
            if(_currentSpeed == _minSpeed)
            {
                _isAttack = false;
           }
        }
        else
        {
            _currentSpeed = Mathf.Lerp(_currentSpeed, _maxSpeed, Time.deltaTime*2);
        }

        _thisTrans.Translate(Vector3.forward * Time.deltaTime * _currentSpeed, Space.Self);

        Vector3 direction;

        if (_isAttack)
        {
            direction = _attackTarget.position - _thisTrans.position;
            Turning();

            // Fires only when the nose is within 20 degrees of the target and the missile object
            // is inactive, so at most one missile is in flight. The missile deactivates itself
            // after exploding.
            if (Vector3.Angle(_thisTrans.forward, direction) <= 20 && !_missile.gameObject.activeSelf)
            {
                _missile.Fire(_attackTarget, _thisTrans.position);
            }
            
            if (sqrDistance <= _minSpeed*_minSpeed)
            {
                _isAttack = false;
                SetMoveTargetPoint();
            }
        }
        else
        {
            direction = _moveTargetPoint - _thisTrans.position;
            Turning();
            if (direction.sqrMagnitude <= _minSpeed*_minSpeed)
            {
                // If _enableAttack is false the flag stays off and no new waypoint is drawn here,
                // so the same point remains the aim.
                _isAttack = _enableAttack;
            }
        }
    }

    void Turning()
    {
        // Turning aims at the attack target while attacking, otherwise at the move point; the extra
        // rotation adds bank and pitch toward it.
        Vector3 aimPoint = _isAttack ? _attackTarget.position : _moveTargetPoint;
        Vector3 targetDir = transform.InverseTransformPoint(aimPoint).normalized;
        Quaternion targetRotation = Quaternion.LookRotation(aimPoint - transform.position);
        // The blend weight is deltaTime × _turnSpeed / 100, so a _turnSpeed of 100 moves deltaTime
        // of the way toward facing the aim each frame.
        _thisTrans.rotation = Quaternion.Lerp(_thisTrans.rotation, targetRotation, Time.deltaTime * (_turnSpeed * 0.01f));
        _thisTrans.rotation *= Quaternion.Euler(-targetDir.y * 2, 0, -targetDir.x * 10);

    }

    void SetMoveTargetPoint()
    {
        // A random unit-sphere point scaled by a radius between 1 and _moveAreaRadius, so the
        // waypoint lies no farther than _moveAreaRadius from _moveAreaCenterPoint.
        _moveTargetPoint = UnityEngine.Random.insideUnitSphere * UnityEngine.Random.Range(1f, _moveAreaRadius) + _moveAreaCenterPoint;

    }
    public void OnDrawGizmos()
    {
        Gizmos.DrawSphere(_moveTargetPoint, 1);
    }
}
