/*
 * Moves a pivot transform toward the target with smoothed steering capped per axis. It places the
 * missile on a ring by writing its local position from an angle that advances with lifetime.
 * SetSpinSequence gives each missile its slot, angle spacing and radii; without it the angle
 * spacing stays zero and the missile neither spreads nor spins. The ring widens during launch and,
 * while homing, shrinks toward _minRadius only when the target is very close. After the target is
 * lost the pivot flies straight along world +z. Lifetime expiry or passing the target while homing
 * records a dodge.
 */
using UnityEngine;
using System;
using DuelX;

public class SpinDivisionMissile : Bullet
{
  /// <summary>
  /// Pivot that carries the missile; Init and InitReversal place it at the spawn position.
  /// </summary>
  public Transform _spinAxis;

  public float _horizontalSpeed = 35.0f;
  public float _verticalSpeed = 35.0f;
  public float _forwadSpeed = 45.0f;
  public float _minRadius;

  public float _spinSpeed = 1.0f;
  public float _maxRadius = 5.0f;

  /// <summary>
  /// Slot index on the ring; with _angleGap degrees between slots, slot n starts at n times
  /// _angleGap.
  /// </summary>
  public float _sequence = 0.0f;

  private float _angleGap;

  /// <summary>
  /// Fractions per second by which the smoothed steering approaches the commanded direction, for
  /// x/y and for z.
  /// </summary>
  public float _xyControlAcceleration = 1.0f;
  public float _zControlAcceleration = 1.0f;

  private float _curRadius;

  private float _currentHorizontal;
  private float _currentVertical;
  private float _currentForward;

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
    if (null == _target)
    {
      _state = MissileState.TargetLost;
      HideTargetPointGUI();
      return;
    }

    var dir = _target.position - _thisTrans.position;

    SetMoveDirControl(dir);

    // Each smoothed component lies in -1..1 and scales its own axis speed, so with the defaults
    // the pivot moves at up to 35, 35 and 45 units per second.
    _spinAxis.position += (new Vector3(_currentHorizontal * _horizontalSpeed, _currentVertical * _verticalSpeed, _currentForward * _forwadSpeed))* deltaTime;

    // Aiming one unit beyond _maxRadius lets the lerp actually reach _maxRadius: from 0 toward 6
    // with a 0.02 s step it passes 5 after about 89 ticks, roughly 1.8 s.
    _curRadius = Mathf.Lerp(_curRadius, _maxRadius + 1, deltaTime);

    var spinSeed = _spinSpeed * _currentLifeTime;
    // The angle in degrees is (_sequence + _spinSpeed × lifetime) × _angleGap, measured from local
    // +y; slot 2 with a 60 degree gap at lifetime 0 sits at 120 degrees, giving x = 0.87 r and y =
    // -0.5 r.
    _thisTrans.localPosition = new Vector3(_curRadius * Mathf.Sin((_sequence + spinSeed) * _angleGap * Mathf.Deg2Rad),
      (_curRadius * Mathf.Cos((_sequence + spinSeed) * _angleGap * Mathf.Deg2Rad)),
      0.0f);

    if(_curRadius >= _maxRadius)
    {
      _state = MissileState.HomingState;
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

    var dir = _target.position - _thisTrans.position;
    var distance = dir.magnitude;

    SetMoveDirControl(dir);

    _spinAxis.position += (new Vector3(_currentHorizontal * _horizontalSpeed, _currentVertical * _verticalSpeed, _currentForward * _forwadSpeed)) * deltaTime;

    // The ring target is ten times the distance, clamped to the two radii, so with _maxRadius 5
    // the ring starts to close only inside 0.5 units.
    _curRadius = Mathf.Lerp(_curRadius, Mathf.Clamp((distance * 10), _minRadius, _maxRadius), deltaTime);
    
    var spinSeed = _spinSpeed * _currentLifeTime;
    _thisTrans.localPosition = new Vector3(_curRadius * Mathf.Sin((_sequence + spinSeed) * _angleGap * Mathf.Deg2Rad),
      (_curRadius * Mathf.Cos((_sequence + spinSeed) * _angleGap * Mathf.Deg2Rad)),
      0.0f);

    if (_currentLifeTime >= _lifeTime)
    {
      _state = MissileState.Explosion;
      if (_targetPlayer._fighterPlayInfo != null)
      {
        _targetPlayer._fighterPlayInfo.AddDodgeCount();
      }
      return;
    }

    ShowTargetPointGUI(distance);
    HitCheck(distance, false);

    // Here a fixed one-unit margin is added after the product, so the margin falls past the target
    // for both directions.
    if (_startDir * _target.position.z + 1.0f < _startDir * _thisTrans.position.z)
    {
      _state = MissileState.TargetLost;
      HideTargetPointGUI();
      if (_targetPlayer._fighterPlayInfo != null)
      {
        _targetPlayer._fighterPlayInfo.AddDodgeCount();
      }
      return;
    }

  }
  void TargetLostState(float deltaTime)
  {
    // Without a target the pivot flies along world +z whatever _startDir is, and the ring relaxes
    // back to _maxRadius.
    _spinAxis.position += (Vector3.forward * _forwadSpeed) * deltaTime;

    _curRadius = Mathf.Lerp(_curRadius, _maxRadius, deltaTime);

    var spinSeed = _spinSpeed * _currentLifeTime;
    _thisTrans.localPosition = new Vector3(_curRadius * Mathf.Sin((_sequence + spinSeed) * _angleGap * Mathf.Deg2Rad),
      (_curRadius * Mathf.Cos((_sequence + spinSeed) * _angleGap * Mathf.Deg2Rad)),
      0.0f);

    if (_currentLifeTime >= _lifeTime)
    {
      _state = MissileState.Explosion;
    }
  }
  
  void SetMoveDirControl(Vector3 dir)
  {
    // Clamping makes each command saturate at ±1 until the target is within one unit on that axis;
    // the lerp then smooths the change.
    _currentHorizontal = Mathf.Lerp(_currentHorizontal, Mathf.Clamp(dir.x, -1.0f, 1.0f), _xyControlAcceleration * Time.fixedDeltaTime);
    _currentVertical = Mathf.Lerp(_currentVertical, Mathf.Clamp(dir.y, -1.0f, 1.0f), _xyControlAcceleration * Time.fixedDeltaTime);
    _currentForward = Mathf.Lerp(_currentForward, Mathf.Clamp(dir.z, -1.0f, 1.0f), _zControlAcceleration * Time.fixedDeltaTime);

    // The pivot is turned to face the smoothed direction of travel.
    _spinAxis.rotation = Quaternion.LookRotation(new Vector3(_currentHorizontal, _currentVertical, _currentForward));
  }
  /// <summary>
  /// 外部の作成側から呼ばれる。ローンチ状態から初期化する（位置＆速度）
  /// </summary>
  public override void Init(Vector3 position, Fighter player, Fighter target, SkillType skillType)
  {
    base.Init(position, player, target, skillType);
    UnityEngine.Random.seed = (int)DateTime.Now.Ticks + GetInstanceID();
    _spinAxis.position = position;
    _state = MissileState.LaunchState;
    _trailRenderer.time = 1.0f;
    _trailRenderer.startWidth = 0.2f;
    // Starting at radius 0 makes missiles fan out from the pivot during launch, and zeroing the
    // steering makes each launch start from rest.
    _curRadius = 0;

    _currentHorizontal = 0.0f;
    _currentVertical = 0.0f;
    _currentForward = 0.0f;

    if (null == _target)
    {
      _state = MissileState.TargetLost;
      return;
    }
  }

  /// <summary>
  /// スピンシーケンス指定（強制スピン、スピンで並んでる位置から伸びていく）
  /// </summary>
  public void SetSpinSequence(int sequence, float angleGap, float maxRadius, float minRadius, float spinDir)
  {
    _sequence = sequence;
    _angleGap = angleGap;
    _maxRadius = maxRadius;
    _minRadius = minRadius;
    // Abs strips any earlier sign, so spinDir alone sets the direction, and its size also scales
    // the rate.
    _spinSpeed = Mathf.Abs(_spinSpeed) * spinDir;
  }

  public override void Hide()
  {
  }

  public override void InitReversal(Vector3 position, Fighter player, Fighter target)
  {
    _spinAxis.position = position;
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

    _targetPointRenderer.material.color = Color.green;
    _audioSource.PlayOneShot(_launchSound);
    // _startDir is -1 when the target is behind on z and +1 otherwise, including when there is no
    // target.
    if (target != null && target.thisTrans.position.z < position.z)
    {
      _startDir = -1.0f;
    }
    else
    {
      _startDir = 1.0f;
    }
  }
}
