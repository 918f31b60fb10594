/*
 * Fires a rocket that waits out a launch delay, then aims at a predicted point ahead of the target
 * and flies straight toward it at a fixed speed. During the delay it compares the target's
 * position with the one captured at init to estimate velocity, and it adds a random spread in x
 * and y. While homing, the aim point follows the target's z. The z of the flight direction is
 * forced to match _startDir so the rocket never turns back. Passing one unit beyond the target or
 * running out of lifetime while homing ends the flight and records a dodge.
 */
using UnityEngine;
using System;

namespace DuelX
{
  public class RocketMissile : Bullet
  {
    private Vector3 _pointTarget;

    public Vector3 _moveDir;

    public GameObject _missileModeling;

    /// <summary>
    /// Seconds of launch delay; it also divides the target's displacement to estimate velocity, so
    /// it has to be above zero.
    /// </summary>
    public float _launcherDelayTime;
    private float _currentLauncherTime;

    public float _speed;

    /// <summary>
    /// Target position captured at init, the start point of the velocity estimate.
    /// </summary>
    Vector3 _startTargetPosition;

    void FixedUpdate()
    {
      var deltaTime = Time.fixedDeltaTime;

      _currentLifeTime += deltaTime;

      switch (_state)
      {
        case MissileState.LaunchState:
          LaunchState(deltaTime);
          break;
        case MissileState.HomingState:
          HomingState(deltaTime);
          break;
        case MissileState.TargetLost:
          TargetLostState(deltaTime);
          break;
        case MissileState.Explosion:
          ExplosionState();
          break;
        default:
          break;
      }
    }

    void LaunchState(float deltaTime)
    {
      if (null == _target || null == _player)
      {
        _state = MissileState.TargetLost;
        HideTargetPointGUI();
        return;
      }

      _currentLauncherTime += deltaTime;

      if (_currentLauncherTime >= _launcherDelayTime)
      {
        _state = MissileState.HomingState;
        _missileModeling.SetActive(true);

        // Flight time is the straight-line time plus the time to cover the distance the target
        // gains meanwhile: 100 units at _speed 50 is 2 s, a target at 25 gains 50 units, adding 1
        // s for 3 s in total.
        var length = (_target.position - _thisTrans.position).magnitude;
        var time = length / _speed;
        var targetIncrease = _targetPlayer._currentSpeed * time;
        time += targetIncrease / _speed;

        _pointTarget = _target.position;

        // Average target velocity over the delay, used to lead the aim point by the flight time.
        var speed = (_target.position - _startTargetPosition) / _launcherDelayTime;

        _pointTarget += speed * time;

        // The scatter lies in a disc whose radius is a random value up to the flight time, so
        // longer shots spread more.
        var move = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(0, time);
        _pointTarget.x += move.x;
        _pointTarget.y += move.y;
      }

      // Checked even on the tick that switches to homing: the rocket explodes, with no dodge
      // counted, once it is within one unit of the target's z or past it in the direction of
      // _startDir.
      if(_startDir * (_target.position.z - _startDir) < _startDir * _thisTrans.position.z)
      {
        _state = MissileState.Explosion;
        return;
      }

    }

    void HomingState(float deltaTime)
    {
      if (null == _target || null == _player)
      {
        _state = MissileState.TargetLost;
        HideTargetPointGUI();
        return;
      }

      // Only x and y of the aim point stay fixed; z follows the target each tick.
      _pointTarget.z = _target.position.z;
      _moveDir = (_pointTarget - _thisTrans.position).normalized;

      // Flipping z keeps the vector's length at 1 and stops the rocket from heading back against
      // its launch direction.
      if (_startDir < 0.0f && _moveDir.z > 0.0f)
      {
        _moveDir.z *= -1.0f;
      }
      else if(_startDir > 0.0f && _moveDir.z < 0.0f)
      {
        _moveDir.z *= -1.0f;
      }

      transform.rotation = Quaternion.LookRotation(_moveDir);
      transform.position += _moveDir * deltaTime * _speed;

      if (_currentLifeTime >= _lifeTime)
      {
        _state = MissileState.Explosion;
        if (_targetPlayer._fighterPlayInfo != null)
        {
          _targetPlayer._fighterPlayInfo.AddDodgeCount();
        }
        return;
      }

      // The cast drops z, so the marker gets the aim point's x and y.
      ShowTargetPointGUI((Vector2)_pointTarget);
      // Hits are tested against the real target, not the aim point.
      HitCheck((_target.position - _thisTrans.position).magnitude, false);

      // Exploding one unit past the target on z, in the direction of _startDir, counts as a dodge.
      if (_startDir * (_target.position.z + _startDir) < _startDir * _thisTrans.position.z)
      {
        _state = MissileState.Explosion;
        if (_targetPlayer._fighterPlayInfo != null)
        {
          _targetPlayer._fighterPlayInfo.AddDodgeCount();
        }
        return;
      }

    }
    void TargetLostState(float deltaTime)
    {
      // With no target the rocket keeps its last direction, still with z matched to _startDir.
      if (_startDir < 0.0f && _moveDir.z > 0.0f)
      {
        _moveDir.z *= -1.0f;
      }
      else if (_startDir > 0.0f && _moveDir.z < 0.0f)
      {
        _moveDir.z *= -1.0f;
      }

      transform.position += _moveDir * deltaTime * _speed;

      if (_currentLifeTime >= _lifeTime)
      {
        _state = MissileState.Explosion;
        if (_targetPlayer != null && _targetPlayer._fighterPlayInfo != null)
        {
          _targetPlayer._fighterPlayInfo.AddDodgeCount();
        }
      }
    }

    /// <summary>
    /// 外部の作成側から呼ばれる。ローンチ状態から初期化する（位置＆速度）
    /// </summary>
    public override void Init(Vector3 position, Fighter player, Fighter target, SkillType skillType)
    {
      base.Init(position, player, target, skillType);
      // The global random generator is seeded from the clock plus this instance's ID, so rockets
      // created on the same tick scatter differently.
      UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks + GetInstanceID();
      _state = MissileState.LaunchState;
      _trailRenderer.time = 2.0f;
      _currentLauncherTime = 0.0f;
      if (target != null)
      {
        _startTargetPosition = target.thisTrans.position;
      }
      _targetPointRenderer.material.color = Color.red;
    }
    public override void Hide()
    {
    }

    public override void InitReversal(Vector3 position, Fighter player, Fighter target)
    {
      _thisTrans.position = position;
      _targetPlayer = target;
      if (target == null)
      {
        _state = MissileState.TargetLost;
        _target = null;
      }
      else
      {
        _target = target.thisTrans;
        _state = MissileState.LaunchState;
        _startTargetPosition = target.thisTrans.position;
        _currentLauncherTime = 0.0f;
      }

      _player = player;
      _currentLifeTime = 0;
      _targetPointRenderer.material.color = Color.green;
      _audioSource.PlayOneShot(_launchSound);
      // _startDir is +1 when the target is ahead on z and -1 otherwise, including when there is no
      // target.
      if (target != null && target.thisTrans.position.z > position.z)
      {
        _startDir = 1.0f;
      }
      else
      {
        _startDir = -1.0f;
      }
      _targetPointRenderer.material.color = Color.red;
    }
  }
}
