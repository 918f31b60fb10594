using System;
using DuelX;
using TypeExtension;
using UnityEngine;

namespace DuelX
{
    /// <summary>
    /// 캐릭터 윗방향 공격 미사일
    /// 캐릭터 윗방향을 지정하여 버티컬 포인트로 날라가도록 하고 캐릭터 전방 위치에 존재하는 타겟 방향으로 일정 거리 돌개바람 타는 듯한 느낌이 들도록 조정
    /// </summary>
    public class AroundPointMissile : Bullet
    {
        /// <summary>
        /// 미사일 최대 스피드(런치 단계와 타겟 포인트 목표에서 찾아갈 시 고스피드로 도달하려는 가속도로 미사일 움직임).
        /// </summary>
        public float _maxSpeed;

        /// <summary>
        /// 미사일 최소 스피드(호밍 단계 상태에서 타겟 포인트 위치 변경후 기본 진행하고 있는 가속도로 미사일 움직임).
        /// </summary>
        public float _minSpeed;

        /// <summary>
        /// 현재 미사일 진행 스피드.
        /// </summary>
        private float _currentSpeed;

        /// <summary>
        /// 미사일 가로 방향 이동시 적용할 가중치.
        /// </summary>
        public float _horizontalSpeed;

        /// <summary>
        /// 미사일 세로 방향 이동시 적용할 가중치.
        /// </summary>
        public float _verticalSpeed;

        /// <summary>
        /// 미사일 전진 방향 이동시 적용할 가중치.
        /// </summary>
        public float _forwadSpeed;

        /// <summary>
        /// 현재 움직이는 가로 방향 가중치.
        /// </summary>
        private float _currentHorizontal;

        /// <summary>
        /// 현재 움직이는 세로 방향 가중치.
        /// </summary>
        private float _currentVertical;

        /// <summary>
        /// 현재 움직이는 전진 방향 가중치.
        /// </summary>
        private float _currentForward;

        /// <summary>
        /// 미사일 움직이는 가로 및 세로 방향 가속도.
        /// </summary>
        public float _xyControlAcceleration;

        /// <summary>
        /// 미사일 움직이는  전진 방향 가속도.
        /// </summary>
        public float _zControlAcceleration;

        /// <summary>
        /// 현재 미사일이 향하는 월드 포인트 목표 지점.
        /// </summary>
        private Vector3 _pointTargetWorldPosition;

        /// <summary>
        /// 월드 포인트 현재 위치 갱신 시간.
        /// </summary>
        private float _currentPointTargetTime;

        /// <summary>
        /// 현재 미사일이 도달하는 지점과 캐릭터 위치와의 거리도 정의됨.
        /// </summary>
        private float _aroundAttackMaxDistance;
        
        /// <summary>
        /// 횡절단 순서 수.
        /// </summary>
        public float _aroundDivisionCount;

        /// <summary>
        /// 횡절단 영역에서 각 횡단계별로 전방 표적지점까지의 거리.
        /// </summary>
        public float _aroundDivisionDistance;

        /// <summary>
        /// 횡절단 최대 횡절단원 최대 크기.
        /// </summary>
        public float _aroundDivisionMaxCircle;

        /// <summary>
        /// 현재 활성화된 횡절단 순서.
        /// </summary>
        private float _currentDivisionCircleIndex;

        /// <summary>
        /// 횡절단원의 전체 원 크기에서 현재 횡절단순서에 해당하는 크기.
        /// </summary>
        private float _currentDivisionCircleRadiusSize;

        /// <summary>
        /// 타겟 점까지 백되어진 상태에서 재설정 되는 거리.
        /// </summary>
        public float _backMoveDistance;

        /// <summary>
        /// 타겟 지점 변경 갱신 시간.
        /// </summary>
        private float _pointTargetResetTime = 10f;

        /// <summary>
        /// Raises the start event.
        /// </summary>
        void Start()
        {
            // This is the depth of the whole ring zone, for example 4 rings * 10 = 40. Launch
            // switches to homing inside it, and homing reverts to launch once the target is this
            // far ahead.
            _aroundAttackMaxDistance = _aroundDivisionCount * _aroundDivisionDistance;
        }

        /// <summary>
        /// Raises the fixed update event.
        /// </summary>
        void FixedUpdate()
        {
            float deltaTime = Time.fixedDeltaTime;
            
            // 미사일 총 발사 후 소멸까지의 지속시간 갱신.
            _currentLifeTime += deltaTime;

            // 연출 및 타겟 포인트 이동 및 위치 계산.
            switch (_state)
            {
                case MissileState.WaitLaunch:
                    WaitLaunchState(deltaTime);
                    break;
                case MissileState.LaunchState:
                    LaunchState(deltaTime);
                    break;
                case MissileState.HomingState:
                    HomingState(deltaTime);
                    break;
                case MissileState.ThrustState:
                    ThrustState(deltaTime);
                    break;
                case MissileState.TargetLost:
                    TargetLostState(deltaTime);
                    break;
                case MissileState.Explosion:
                    ExplosionState();
                    break;
            }
        }

        /// <summary>
        /// Resets the point target.
        /// </summary>
        /// <param name="targetForwardDistance">Target forward distance.</param>
        /// <param name="state">State.</param>
        private void ResetPointTarget(float targetForwardDistance, MissileState state)
        {
            if (state == MissileState.HomingState)
            {
                // Both operands are truncated to int before dividing, so the result is the ring
                // count between missile and target. For example, 25.7 / 10.2 becomes 25 / 10 = 2.
                // _aroundDivisionDistance must be at least 1, or the int divisor is 0 and this
                // throws.
                int currentTargetForwardSplitIndex = (int)targetForwardDistance / (int)_aroundDivisionDistance;
                
                // currentTargetForwardSplitIndex는 최대 타겟 전초진에서 타겟의 피치 포인트까지의 거리별로 만든 판 숫자이며 이에따라 각각의 판에 대한 원형 최대시 크기를 조정한다. 
                for (int  i = 0 ; i < _aroundDivisionCount ; i++)
                {
                    // Index 0 means the missile is within one ring distance of the target, so it
                    // aims at the target itself with a zero radius. A negative index (missile past
                    // the target) or one at or above _aroundDivisionCount matches no case, and the
                    // current point and ring are kept.
                    if (currentTargetForwardSplitIndex == 0) // 타겟에 가까워지면 그냥 타겟으로 지시.
                    {
                        _currentDivisionCircleIndex = 0;
                        _currentDivisionCircleRadiusSize = 0;
                        _pointTargetWorldPosition = _target.position;
                        break;
                    }
                    else
                    {
                        if(currentTargetForwardSplitIndex == i)
                        {
                            _currentDivisionCircleIndex = i;
                            // Rings shrink toward the target, so each reset while closing in picks
                            // a tighter circle and the missile spirals inward.
                            _currentDivisionCircleRadiusSize = GetCurrentCircleRadiusSize(i);

                            // 타겟의 좌표와 전진방향값을 결합하여 포인트 지점을 지정함.
                            Vector3 aroundAttackStartPoint = _target.position - (Vector3.forward * i * _aroundDivisionDistance);
                            
                            // 원형반경안의 좌표값을 세팅함.
                            Vector2 randomMagnitude = UnityEngine.Random.insideUnitCircle * _currentDivisionCircleRadiusSize;
                            
                            // Only x and y are offset; z stays on the ring plane i ring distances
                            // in front of the target along -z.
                            aroundAttackStartPoint.x = aroundAttackStartPoint.x + randomMagnitude.x;
                            aroundAttackStartPoint.y = aroundAttackStartPoint.y + randomMagnitude.y;

                            _pointTargetWorldPosition = aroundAttackStartPoint;
                            break;
                        }
                    }
                }
            }
            else
            {
                _currentDivisionCircleIndex = _aroundDivisionCount;
                // The outermost ring uses index = count, so its radius equals half of
                // _aroundDivisionMaxCircle. This matches GetCurrentCircleRadiusSize(count).
                _currentDivisionCircleRadiusSize = _aroundDivisionMaxCircle * 0.5f;

                // 타겟의 좌표와 전진방향값을 결합하여 포인트 지점을 지정함.
                Vector3 aroundAttackStartPoint = _target.position - (Vector3.forward * (_aroundAttackMaxDistance));
                
                // 원형반경안의 좌표값을 세팅함.
                Vector2 randomMagnitude = UnityEngine.Random.insideUnitCircle * _currentDivisionCircleRadiusSize;
                
                aroundAttackStartPoint.x = aroundAttackStartPoint.x + randomMagnitude.x;
                aroundAttackStartPoint.y = aroundAttackStartPoint.y + randomMagnitude.y;

                _pointTargetWorldPosition = aroundAttackStartPoint;
            }
        }

        /// <summary>
        /// Sets the move dir control.
        /// </summary>
        /// <param name="dir">Dir.</param>
        private void SetMoveDirControl(Vector3 dir)
        {
            // The Lerp factor is acceleration * fixed step, for example 1.5 * 0.02 = 0.03. Each
            // component moves about 3% of the way toward the clamped direction per physics step,
            // which gives the lazy, curving turns.
            _currentHorizontal = Mathf.Lerp(_currentHorizontal, Mathf.Clamp(dir.x, -1f, 1f), _xyControlAcceleration * Time.fixedDeltaTime);
            _currentVertical = Mathf.Lerp(_currentVertical, Mathf.Clamp(dir.y, -1f, 1f), _xyControlAcceleration * Time.fixedDeltaTime);
            _currentForward = Mathf.Lerp(_currentForward, Mathf.Clamp(dir.z, -1f, 1f), _zControlAcceleration * Time.fixedDeltaTime);
            
            // This only sets the facing. Movement is applied from the same three components scaled
            // by the per-axis speed weights, not from the rotation.
            _thisTrans.rotation = Quaternion.LookRotation(new Vector3(_currentHorizontal, _currentVertical, _currentForward));
        }
        
        /// <summary>
        /// 발사 대기 중 미사일의 z 위치를 사용자의 위치에 맞춤.
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        private void WaitLaunchState(float deltaTime)
        {
            _thisTrans.SetPositionZ(_player.thisTrans.position.z);
        }
        
        /// <summary>
        /// 런치 모드.
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        private void LaunchState(float deltaTime)
        {
            // 타겟을 잃은 경우/타겟이 없거나 나의 캐릭터에 대한 정보가 없거나
            if (_target == null || _player == null)
            {
                _state = MissileState.TargetLost;

                // 기존의 타겟 포인트 숨김
                HideTargetPointGUI();

                return;
            }
            
            _currentSpeed = Mathf.Lerp(_currentSpeed, _maxSpeed, deltaTime);

            // 진행하고자 하는 타겟 포인트 좌표의 포지션 계산.
            Vector3 dir = GetPointTarget() - _thisTrans.position;

            // 각 방향으로 이동해야하는 미사일의 가반치 계산.
            SetMoveDirControl(dir);
            // Each axis has its own speed weight, so the path is not a uniform-speed flight along
            // the facing.
            _thisTrans.position += new Vector3(_currentHorizontal * _horizontalSpeed, _currentVertical * _verticalSpeed, _currentForward * _forwadSpeed) * _currentSpeed * deltaTime;

            // 현재 타겟 위치로의 상대 벡터를 전후 방향에서 잰다. 일정거리 도달 시 타겟 포인트를 갱신한다.
            float targetForwardDistancd = _target.position.z - _thisTrans.position.z;

            _currentPointTargetTime += deltaTime;
            // Every _pointTargetResetTime seconds (10 by default) the aim point is re-rolled on
            // the outermost ring. This keeps a long launch from aiming at a stale spot.
            if (_currentPointTargetTime >= _pointTargetResetTime)
            {
                
                _currentPointTargetTime = 0f;

                ResetPointTarget(targetForwardDistancd, MissileState.ThrustState);
            }
            
            // 런치 상태에서 타겟 포인트 순환 새싱 좌표 거리에 도달할 경우 순환 모드로 돌입.
            if (dir.sqrMagnitude < _aroundAttackMaxDistance * _aroundAttackMaxDistance)
            {
                ResetPointTarget(targetForwardDistancd, MissileState.HomingState);
                
                // 월드 기준의 포인트 좌표 변경.
                _state = MissileState.HomingState;
            }

            // 미사일 소멸 시가.
            if (_currentLifeTime >= _lifeTime)
            {
                
                _state = MissileState.Explosion;
                
                #region LOG.

                // _targetPlayer is dereferenced here, so it must be set whenever a target exists.
                if(_targetPlayer._fighterPlayInfo != null)
                {
                    _targetPlayer._fighterPlayInfo.AddDodgeCount();
                }

                #endregion
                
                return;
            }
        }

        /// <summary>
        /// 타겟 방향으로 Around 하는 상태.
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        private void HomingState(float deltaTime)
        {
            // 타겟을 잃은 경우/타겟이 없거나 나의 캐릭터에 대한 정보가 없거나
            if (_target == null)
            {
                _state = MissileState.TargetLost;

                // 기존의 타겟 포인트 숨김
                HideTargetPointGUI();

                return;
            }
            
            _currentSpeed = Mathf.Lerp(_currentSpeed, _minSpeed, deltaTime);
            // 진행하고자 하는 타겟 포인트 좌표의 포지션 계산.
            Vector3 dir = GetPointTarget() - _thisTrans.position;
            
            // 각 방향으로 이동해야하는 미사일의 가반치 계산.
            SetMoveDirControl(dir);
            _thisTrans.position += new Vector3(_currentHorizontal * _horizontalSpeed, _currentVertical * _verticalSpeed, _currentForward * _forwadSpeed) * _currentSpeed * deltaTime;

            // 타겟 포지션 값 계산.
            Vector3 targetPosGap = _target.position - _thisTrans.position;

            _currentPointTargetTime += deltaTime;
            if (_currentPointTargetTime >= _pointTargetResetTime)
            {
                _currentPointTargetTime = 0f;

                ResetPointTarget(targetPosGap.z, state);
            }
            else
            {
                Vector3 pointTargetPos = GetPointTarget();

                // 타겟 포인트가 타겟을 넘어서서 미사일을 잃으므로 미사일 이속 시점의 타겟 포인트를 다시 수정해준다.
                if (pointTargetPos.z < _thisTrans.position.z)
                {
                    ResetPointTarget(targetPosGap.z, state);
                }
            }

            // Around 이후 다시 Launch 에가 포지션 이동하도록 한다.
            if (targetPosGap.z >= _aroundAttackMaxDistance)
            {
                ResetPointTarget(targetPosGap.z, MissileState.LaunchState);

                _state = MissileState.LaunchState;
            }

            // 미사일 소멸 시가.
            if (_currentLifeTime >= _lifeTime)
            {
                
                _state = MissileState.Explosion;
                
                #region LOG.

                if(_targetPlayer._fighterPlayInfo != null)
                {
                    _targetPlayer._fighterPlayInfo.AddDodgeCount();
                }

                #endregion
                
                return;
            }

            // 타겟을 지나치면 일정 확률로 타겟을 잃고, 아니면 돌진 상태로 전환함.
            if (_target.position.z < _thisTrans.position.z)
            {
                // There is a 10% chance per step in which the missile is past the target. The miss
                // is counted as a dodge.
                if (UnityEngine.Random.Range (0, 100) < 10)
                {
                    _state = MissileState.TargetLost;
                    
                    // 미사일 사라짐.
                    HideTargetPointGUI();
                    
                    #region LOG.

                    if(_targetPlayer._fighterPlayInfo != null)
                    {
                        _targetPlayer._fighterPlayInfo.AddDodgeCount();
                    }

                    #endregion
                    
                    return;
                }
                
                _currentPointTargetTime = 0f;
                // Thrust restarts from speed 1 and eases toward 0.1, so the turn-back begins slow.
                _currentSpeed = 1;
                _state = MissileState.ThrustState;
            }

            float targetDistance = targetPosGap.magnitude;

            // The distance shown and the distance used for the hit test are measured from the
            // position after this step's movement.
            ShowTargetPointGUI(targetDistance);

            HitCheck(targetDistance, true);
        }

        /// <summary>
        /// 타겟방향으로 돌진시키는 함수.
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        private void ThrustState(float deltaTime)
        {
            // 타겟을 잃은 경우/타겟이 없거나 나의 캐릭터에 대한 정보가 없거나
            if (_target == null)
            {
                _state = MissileState.TargetLost;

                // 기존의 타겟 포인트 숨김
                HideTargetPointGUI();

                return;
            }
            
            _currentSpeed = Mathf.Lerp(_currentSpeed, 0.1f, deltaTime);
            // 타겟 포지션 값 계산.
            Vector3 dir = _target.position - _thisTrans.position;
            
            // 각 방향으로 이동해야하는 미사일의 가반치 계산.
            SetMoveDirControl(Vector3.back);
            _thisTrans.position += new Vector3(_currentHorizontal * _horizontalSpeed, _currentVertical * _verticalSpeed, _currentForward * _forwadSpeed) * _currentSpeed * deltaTime;

            if (dir.z > _backMoveDistance)
            {
                ResetPointTarget(dir.z, MissileState.HomingState);

                _currentPointTargetTime = 0f;

                _state = MissileState.HomingState;
            }

            // 미사일 소멸 시가.
            if (_currentLifeTime >= _lifeTime)
            {
                
                _state = MissileState.Explosion;
                
                #region LOG.

                if(_targetPlayer._fighterPlayInfo != null)
                {
                    _targetPlayer._fighterPlayInfo.AddDodgeCount();
                }

                #endregion
                
                return;
            }

            float targetDistance = dir.magnitude;
            
            ShowTargetPointGUI(targetDistance);
            
            HitCheck(targetDistance, true);
        }

        /// <summary>
        /// 타겟을 잃은 후 쳐박히는 함수.
        /// </summary>
        /// <param name="deltaTime">Delta time.</param>
        private void TargetLostState(float deltaTime)
        {
            // 각 방향으로 이동해야하는 미사일의 가반치 계산.
            _thisTrans.position += new Vector3(_currentHorizontal * _horizontalSpeed, _currentVertical * _verticalSpeed, _currentForward * _forwadSpeed) * _minSpeed * deltaTime;

            // 미사일 소멸 시가.
            if (_currentLifeTime >= _lifeTime)
            {
                _state = MissileState.Explosion;
                return;
            }
        }

        /// <summary>
        /// Init the specified _position.
        /// </summary>
        public override void Init(Vector3 position, Fighter player, Fighter target, SkillType skillType)
        {
            base.Init(position, player, target, skillType);
            
            // The Ticks value is truncated to int, so the seed is the low 32 bits of the current
            // time, offset by the missile's own ID so that missiles of one salvo differ.
            UnityEngine.Random.seed = (int)DateTime.Now.Ticks + GetInstanceID();
            
            // The state is set before the null check so that a missing target can override it
            // below.
            _state = MissileState.LaunchState;

            _trailRenderer.time = 2f;
            
            _currentHorizontal = 0f;
            _currentVertical = 0f;
            _currentForward = 0f;

            _currentSpeed = _minSpeed;
            _currentPointTargetTime = 0f;

            if (_target == null)
            {
                _state = MissileState.TargetLost;
                // With no target, the steering components would all be zero. Forward is set to 1
                // so the lost missile still travels along +z.
                _currentForward = 1f;
                return;
            }
            
            // _player must be non-null here, because SetAccuracy reads its radar.
            SetAccuracy();

            // 미사일 방향에 대한 초기 좌표 방향성을 캐릭터의 방향으로 고정함.
            float targetForwardDistancd = _target.position.z - _thisTrans.position.z;
            // The first aim point is always on the outermost ring. Any state other than
            // HomingState takes that branch.
            ResetPointTarget(targetForwardDistancd, MissileState.ThrustState);
        }

        /// <summary>
        /// Hide this instance.
        /// </summary>
        public override void Hide()
        {
        }
        
        /// <summary>
        /// 현재 타겟 포인트를 리턴함.
        /// </summary>
        private Vector3 GetPointTarget()
        {
            BoundPointTargetCircle();
            
            return _pointTargetWorldPosition;
        }

        /// <summary>
        /// 원으로 범위를 제한한다.
        /// </summary>
        private void BoundPointTargetCircle()
        {
            Vector3 pointTargetPos = _pointTargetWorldPosition;

            // 원의 x, y 의 곱에 대한 정점에서 벗어난 경우 원의 경계선에서 걸리도록 한다.
            pointTargetPos.z = _target.position.z - (_currentDivisionCircleIndex * _aroundDivisionDistance);

            // The implicit Vector3 to Vector2 conversion drops z, leaving only the x-y offset from
            // the target. The offset is clamped around the target's axis, so a radius of 0 snaps
            // the point onto the target's x and y.
            Vector2 insideUnitCircleValue = _pointTargetWorldPosition - _target.position;

            if (insideUnitCircleValue.sqrMagnitude > _currentDivisionCircleRadiusSize * _currentDivisionCircleRadiusSize)
            {
                insideUnitCircleValue = insideUnitCircleValue.normalized * _currentDivisionCircleRadiusSize;

                pointTargetPos.x = _target.position.x + insideUnitCircleValue.x;
                pointTargetPos.y = _target.position.y + insideUnitCircleValue.y;
            }

            _pointTargetWorldPosition = pointTargetPos;
        }

        /// <summary>
        /// 원형 반경 크기 리턴함.
        /// </summary>
        /// <returns>The current circle radius size.</returns>
        /// <param name="divisionCircleIndex">Division circle index.</param>
        private float GetCurrentCircleRadiusSize(int divisionCircleIndex)
        {
            // Radius grows linearly with the ring index, and the 0.5 treats
            // _aroundDivisionMaxCircle as a diameter. For example, max 20 and count 4 give index 2
            // → 2 * 5 * 0.5 = 5. Index 0 always gives 0.
            return divisionCircleIndex * (_aroundDivisionMaxCircle / _aroundDivisionCount) * 0.5f;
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
            }
            
            _player = player;

            _currentLifeTime = 0f;

            // 타겟포인트를 녹색으로 바꿈.
            _targetPointRenderer.material.color = Color.green;

            // 미사일 발사 음원 재생.
            _audioSource.PlayOneShot(_launchSound);

            SetAccuracy();
        }

        private void SetAccuracy()
        {
            if (_player.radar != null)
            {
                // Accuracy is clamped to 0..25 and mapped linearly from 1.5 down to 1.0. For
                // example, 10 → 1.3. A higher value means slower x-y steering.
                _xyControlAcceleration = Mathf.Clamp(_player.radar.sqrAimAccuracy, 0f, 25f) * -0.02f + 1.5f;
            }
            else
            {
                _xyControlAcceleration = 1;
            }
        }
    }
}
