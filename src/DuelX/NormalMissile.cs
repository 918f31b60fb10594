/*
 * Runs a homing missile as a state machine that advances once per physics tick. In launch, a
 * launch trail fades while the missile moves at a speed tied to the shooter or the target. In
 * homing, it turns and changes speed toward the target's transform. In target-lost, it flies on
 * with random jolts. Init and InitReversal reset the state and call SetAccuracy, which turns the
 * shooter's radar accuracy into jolt size and turning rate. Lifetime accrues in every state.
 * Expiry or passing the target while homing records a dodge for the targeted fighter.
 */
using UnityEngine;
using System;

namespace DuelX
{
  public class NormalMissile : Bullet
  {
    public TrailRenderer _launchTrail;

    private float _launchSpeed = 40.0f;
    private float _currentSpeed;
    private float _turningSpeed = 1.0f;
    /// <summary>
    /// Margin in world units the missile may pass beyond the target's z before homing gives up;
    /// with 3, a target at z=100 is lost once the missile is past z=103.
    /// </summary>
    private float _targetLostLength = 3.0f;

    /// <summary>
    /// Seconds between random heading jolts in the homing and target-lost states.
    /// </summary>
    private float _crazinessFrequency = 1.0f;
    private float _crazynessFreqElapsed;
    private float _speedRandomSeed;
    /// <summary>
    /// Largest per-axis jolt in degrees; SetAccuracy overwrites it with a value from 0 to 3.
    /// </summary>
    private float _crazy = 2.0f;
    /// <summary>
    /// Maps the jolt size held in _crazy to the turning rate used by HomingState.
    /// </summary>
    public AnimationCurve _accuracyTurnSpeedCv;

    /// <summary>
    /// Latches true the first tick the target is within 5 units and stays true until the next init,
    /// so the missile keeps slowing toward 41 even if the target pulls away again.
    /// </summary>
    bool _isHoming = false;

    void FixedUpdate()
    {
      var deltaTime = Time.fixedDeltaTime;

      _currentLifeTime += deltaTime;

      switch (_state)
      {
        case MissileState.LaunchState:
          LaunchState(deltaTime);
          break;
        // Nothing moves the missile in this state; only the lifetime counter advances.
        case MissileState.ThrustState:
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
      if (null == _target)
      {
        _state = MissileState.TargetLost;
        return;
      }
      // With no shooter none of this runs, so the missile stays still in the launch state.
      if (null != _player)
      {
        // Before the MagicSpaceIn phase the missile rides at the shooter's forward speed while the
        // launch trail narrows by 4 per second, so from the width of 1 set in Init it switches to
        // homing after about 0.25 s.
        if (_player.phaseState < PhaseState.MagicSpaceIn)
        {
          _currentSpeed = _player._forwardSpeed;
          _launchTrail.startWidth -= deltaTime * 4.0f;
          _thisTrans.Translate(_thisTrans.forward * deltaTime * _currentSpeed , Space.World);
          if (_launchTrail.startWidth < 0.0f)
          {
            _state = MissileState.HomingState;
            _launchTrail.startWidth = 0.0f;
          }
        }
        else
        {
          // Otherwise it flies 15 slower than the target and leaves launch only once it is more
          // than 15 units below the target on z, then takes the shooter's forward speed.
          _currentSpeed = _targetPlayer._forwardSpeed - 15.0f;
          _thisTrans.Translate(_thisTrans.forward * deltaTime * _currentSpeed, Space.World);
          _launchTrail.startWidth -= deltaTime;
          if(_thisTrans.position.z < _target.position.z - 15.0f)
          {
            _currentSpeed = _player._forwardSpeed;
            _state = MissileState.HomingState;
            _launchTrail.startWidth = 0.0f;
          }
        }
      }
    }

    void HomingState(float deltaTime)
    {
      if (null == _target)
      {
        _state = MissileState.TargetLost;
        HideTargetPointGUI();
        return;
      }


      // Lerp with a per-tick fraction turns the nose a share of the remaining angle rather than at
      // a fixed rate; with _turningSpeed 1 and a 0.02 s step it closes 2% of the gap each tick.
      _thisTrans.rotation = Quaternion.Lerp(_thisTrans.rotation, Quaternion.LookRotation(_target.position - _thisTrans.position), _turningSpeed * Time.fixedDeltaTime);

      _crazynessFreqElapsed += deltaTime;
      if(_crazynessFreqElapsed >= _crazinessFrequency)
      {
        // insideUnitSphere has length at most 1, so each Euler component of the jolt stays within
        // _crazy degrees.
        _thisTrans.rotation *= Quaternion.Euler(UnityEngine.Random.insideUnitSphere * _crazy);
        _crazynessFreqElapsed = 0;
      }

      // Measured before this tick's move and reused for the speed rule, the target marker and the
      // hit test.
      var distance = Vector3.Distance(_thisTrans.position, _target.position);

      // Far from the target the missile speeds up by 8 per second to a cap of 50; once close it
      // slows by 8 per second to a floor of 41, and a speed already below 41 is left as is.
      if (distance > 5 && _isHoming == false )
      {
        if (_currentSpeed < 50)
        {
          _currentSpeed += deltaTime * 8;
          if (_currentSpeed > 50)
          {
            _currentSpeed = 50;
          }
        }
      }
      else
      {
        _isHoming = true;
        if (_currentSpeed > 41)
        {
          _currentSpeed -= deltaTime * 8;
          if (_currentSpeed < 41)
          {
            _currentSpeed = 41;
          }
        }
      }

      _thisTrans.Translate(_thisTrans.forward * deltaTime * _currentSpeed, Space.World);

      if (_currentLifeTime >= _lifeTime)
      {
        _state = MissileState.Explosion;
        if (_targetPlayer._fighterPlayInfo != null)
        {
          _targetPlayer._fighterPlayInfo.AddDodgeCount();
        }
      }
      // Only the +z side is tested: the target counts as lost once the missile is more than
      // _targetLostLength beyond it on z.
      if (_target.position.z + _targetLostLength < _thisTrans.position.z)
      {
        _state = MissileState.TargetLost;
        HideTargetPointGUI();
        if (_targetPlayer._fighterPlayInfo != null)
        {
          _targetPlayer._fighterPlayInfo.AddDodgeCount();
        }
        return;
      }

      ShowTargetPointGUI(distance);
      HitCheck(distance, false);
    }
    void TargetLostState(float deltaTime)
    {
      _crazynessFreqElapsed += deltaTime;
      if (_crazynessFreqElapsed >= _crazinessFrequency)
      {
        // Here the jolt is added to the Euler angles directly instead of being composed with the
        // rotation.
        _thisTrans.eulerAngles += UnityEngine.Random.insideUnitSphere * _crazy;
        _crazynessFreqElapsed = 0;
      }
      // With no target the missile keeps accelerating to 50 and flies straight apart from the
      // jolts.
      if (_currentSpeed < 50)
      {
        _currentSpeed += deltaTime * 8;
        if (_currentSpeed > 50)
        {
          _currentSpeed = 50;
        }
      }

      _thisTrans.Translate(_thisTrans.forward * deltaTime * _currentSpeed, Space.World);

      if (_currentLifeTime >= _lifeTime)
      {
        _state = MissileState.Explosion;
      }
    }

    /// <summary>
    /// 外部の作成側から呼ばれる。ローンチ状態から初期化する（位置＆速度）
    /// </summary>
    public override void Init(Vector3 position, Fighter player, Fighter target, SkillType skillType)
    {
      base.Init(position, player, target, skillType);
      _isHoming = false;
      UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks + GetInstanceID();
      // Zeroed Euler angles point the missile along world +z before launch.
      _thisTrans.eulerAngles = Vector3.zero;
      _state = MissileState.LaunchState;
      _trailRenderer.time = 2.0f;
      _launchTrail.time = 2.0f;
      _launchTrail.startWidth = 1.0f;
      _currentLifeTime = 0;

      if (null != player)
      {
        // The start speed is the shooter's current speed, or _launchSpeed with no shooter;
        // LaunchState overwrites it once it runs with a shooter and target.
        _currentSpeed = player._currentSpeed;
      }
      else
      {
        _currentSpeed = _launchSpeed;
      }
      gameObject.SetActive(true);
      SetAccuracy();
    }
    public override void Hide()
    {
      _launchTrail.time = 0.0f;
    }

    public override void InitReversal(Vector3 position, Fighter player, Fighter target)
    {
      _isHoming = false;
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
      }

      _player = player;
      _currentLifeTime = 0;
      _state = MissileState.LaunchState;
      _targetPointRenderer.material.color = Color.green;
      _audioSource.PlayOneShot(_launchSound);
      SetAccuracy();
    }

    void SetAccuracy()
    {
      if (_player != null && _player.radar != null)
      {
        // Squared aim accuracy is clamped to 0..25 and scaled by 0.12, giving a jolt of 0 to 3
        // degrees; an accuracy of 10 gives 1.2, and the same value indexes the turn-speed curve.
        _crazy = Mathf.Clamp(_player.radar.sqrAimAccuracy, 0.0f, 25.0f) * 0.12f;
        _turningSpeed = _accuracyTurnSpeedCv.Evaluate(_crazy);
      }
      else
      { 
        // Without a shooter radar the widest jolt, 3, is used.
        _crazy = 3.0f;
        _turningSpeed = _accuracyTurnSpeedCv.Evaluate(3.0f);
      }
    }
  }
}
