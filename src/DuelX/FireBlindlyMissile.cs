/*
 * Steers a missile toward a random aim point around the target rather than at the target itself.
 * Each FixedUpdate ages the missile and runs one state. Launch speeds it toward a far point,
 * Homing slows it onto nearer points, Thrust pulls it back along -z after it passes the target,
 * and TargetLost coasts on its last heading. ResetPointTarget draws aim points inside a circle on
 * a z plane set back from the target, and GetPointTarget re-clamps the point to that plane and
 * circle on every read. SetMoveDirControl blends steering per axis so the heading turns gradually,
 * and running out of _lifeTime in any moving state leads to Explosion.
 */
using UnityEngine;
using System;

namespace DuelX
{
	public class FireBlindlyMissile : Bullet
	{
        public float             _maxSpeed;
        public float             _minSpeed;
        private float            _currentSpeed;
        public float             _horizontalSpeed;
        public float             _verticalSpeed;
        public float             _forwadSpeed;
        private float            _currentHorizontal = 0f;
        private float            _currentVertical = 0f;
        private float            _currentForward = 0f;

        public float             _xyControlAcceleration;
        public float             _zControlAcceleration;

        private Vector3          _pointTargetWorldPosition;
        /// <summary>
        /// The aim point is redrawn on the far plane each time this many seconds build up in
        /// Launch.
        /// </summary>
        private float            _pointTargetResetTime = 10f;
        private float            _currentPointTargetTime = 0f;
        /// <summary>
        /// Set in Start to count times spacing, e.g. 3 × 5 = 15. It is the range at which Launch
        /// turns to Homing, the z depth of the far plane, and the gap that sends Homing back to
        /// Launch.
        /// </summary>
        private float            _aroundAttackMaxDistance = 0f;

        public float             _aroundDivisionCount = 0;                               // 순차적으로 
        public float             _aroundDivisionDistance = 0;
        public float             _aroundDivisionMaxCircle = 0;

        /// <summary>
        /// Plane index and radius that the current aim point belongs to; BoundPointTargetCircle
        /// holds the point to them.
        /// </summary>
        private float            _currentDivisionCircleIndex = 0;
        private float            _currentDivisionCircleRadiusSize = 0;

        /// <summary>
        /// Thrust hands control back to Homing once the target is more than this far ahead in z.
        /// </summary>
        public float             _backMoveDistance = 0;

        void Start()
        {
            _aroundAttackMaxDistance = _aroundDivisionCount * _aroundDivisionDistance;
        }

        void FixedUpdate()
		{
            _currentLifeTime += Time.fixedDeltaTime;

            switch( _state )
            {
                case MissileState.LaunchState:
                    LaunchState();
                    break;

                case MissileState.HomingState:
                    HomingState();
                    break;

                case MissileState.ThrustState:
                    ThrustState();
                    break;

                case MissileState.TargetLost:
                    TargetLostState();
                    break;

                case MissileState.Explosion:
                    ExplosionState();
                    break;
            }
		}

        /// <summary>
        /// Homing picks a plane by integer division of the z gap: a gap of 12.7 with spacing 5
        /// gives 12/5 = 2, a plane 10 units below the target's z. A band outside 0..count-1 matches
        /// no loop pass and leaves the old aim point in place. _aroundDivisionDistance must be at
        /// least 1, since its int cast is the divisor. Every other state uses the far plane, with
        /// index equal to count.
        /// </summary>
        private void ResetPointTarget( float targetForwardDistance, MissileState state )
        {
            if( state == MissileState.HomingState )
            {
                int index = (int)targetForwardDistance / (int)_aroundDivisionDistance;

                for( int i = 0; i < _aroundDivisionCount; ++i )
                {
                    if( index == i )
                    {
                        _currentDivisionCircleIndex = i;
                        _currentDivisionCircleRadiusSize = GetCurrentCircleRadiusSize( i );

                        Vector3 groupPartWorldPosition = _target.position;                        
                        groupPartWorldPosition -= Vector3.forward * i * _aroundDivisionDistance;

                        // Random x,y offset inside the plane's circle; z stays on the plane.
                        Vector2 randomCirclePoint = UnityEngine.Random.insideUnitCircle * _currentDivisionCircleRadiusSize ;
                        groupPartWorldPosition.x += randomCirclePoint.x;
                        groupPartWorldPosition.y += randomCirclePoint.y;

                        _pointTargetWorldPosition = groupPartWorldPosition;
                        break;
                    }                    
                }
            }
            else
            {
                _currentDivisionCircleIndex = _aroundDivisionCount;
                _currentDivisionCircleRadiusSize = _aroundDivisionMaxCircle * 0.5f;

                Vector3 groupPartWorldPosition = _target.position;
                groupPartWorldPosition -= Vector3.forward * _aroundAttackMaxDistance;

                Vector2 randomCirclePoint = UnityEngine.Random.insideUnitCircle * _currentDivisionCircleRadiusSize;
                groupPartWorldPosition.x += randomCirclePoint.x;
                groupPartWorldPosition.y += randomCirclePoint.y;

                _pointTargetWorldPosition = groupPartWorldPosition;
            }
        }

        /// <summary>
        /// Each axis moves toward its clamped goal by a fraction equal to acceleration × step.
        /// Starting at 0 with goal 1, acceleration 5 and step 0.02, the axis becomes 0.1. The
        /// missile faces the blended vector, so its heading turns over several steps.
        /// </summary>
        private void SetMoveDirControl( Vector3 dir )
        {
            _currentHorizontal = Mathf.Lerp( _currentHorizontal, 
                Mathf.Clamp( dir.x, -1f, 1f ), _xyControlAcceleration * Time.fixedDeltaTime );

            _currentVertical = Mathf.Lerp( _currentVertical, 
                Mathf.Clamp( dir.y, -1f, 1f ), _xyControlAcceleration * Time.fixedDeltaTime );

            _currentForward = Mathf.Lerp( _currentForward, 
                Mathf.Clamp( dir.z, -1f, 1f ), _zControlAcceleration * Time.fixedDeltaTime );

            _thisTrans.rotation = Quaternion.LookRotation( new Vector3( _currentHorizontal, _currentVertical, _currentForward ) );
        }

		void LaunchState()
		{
            if( _target == null )
            {
                _state = MissileState.TargetLost;
                HideTargetPointGUI();
                return;
            }

			// Speed eases toward _maxSpeed by a fraction equal to one step's length.
			_currentSpeed = Mathf.Lerp( _currentSpeed, _maxSpeed, Time.fixedDeltaTime  );            

            Vector3 moveDir = GetPointTarget() - _thisTrans.position;
            SetMoveDirControl( moveDir );
            // Each blended axis has its own speed scale, and all are multiplied by the current
            // speed.
            _thisTrans.position += new Vector3( _currentHorizontal * _horizontalSpeed, _currentVertical * _verticalSpeed, _currentForward * _forwadSpeed ) * _currentSpeed * Time.fixedDeltaTime;
            // Positive while the target is ahead in z.
            float distance = _target.position.z - _thisTrans.position.z;

            _currentPointTargetTime += Time.fixedDeltaTime;
            if( _currentPointTargetTime >= _pointTargetResetTime )
            {
                _currentPointTargetTime = 0f;
                ResetPointTarget( distance, MissileState.ThrustState );
            }

            // The distance is compared squared to avoid a square root; once in range, a near plane
            // is chosen from the z gap.
            if( moveDir.sqrMagnitude < _aroundAttackMaxDistance * _aroundAttackMaxDistance )
            {
                ResetPointTarget( distance, MissileState.HomingState );
                _state = MissileState.HomingState;
            }

            if( _currentLifeTime >= _lifeTime )
            {
                _state = MissileState.Explosion;
            }
		}

		void HomingState()
		{
            if( _target == null )
            {
                _state = MissileState.TargetLost;
                HideTargetPointGUI();
                return;
            }

			// Slows toward _minSpeed while closing in.
			_currentSpeed = Mathf.Lerp( _currentSpeed, _minSpeed, Time.fixedDeltaTime  );

            Vector3 dir = (GetPointTarget() - _thisTrans.position);
            SetMoveDirControl( dir );
            _thisTrans.position += new Vector3( _currentHorizontal * _horizontalSpeed, _currentVertical * _verticalSpeed, _currentForward * _forwadSpeed ) * _currentSpeed * Time.fixedDeltaTime;
            Vector3 originDir = _target.position - _thisTrans.position;
            float distance;

            Vector3 dir2 = GetPointTarget() - _thisTrans.position;
            // Once the aim point is within one unit, another is drawn for the current z band.
            if( dir2.sqrMagnitude < 1f )
            {
                ResetPointTarget( originDir.z, state );
            }

			// The target has pulled away again: go back to Launch with a far-plane aim point.
			if( (originDir).z >= _aroundAttackMaxDistance )
			{
                ResetPointTarget( originDir.z, MissileState.LaunchState );
				_state = MissileState.LaunchState;
			}

            if( _currentLifeTime >= _lifeTime )
            {
                _state = MissileState.Explosion;
                return;
            }

            // The missile has passed the target in z. A 10 percent roll drops the target and
            // counts a dodge; otherwise speed drops to 1 and Thrust turns the missile back.
            // Distance and HitCheck still run in this step.
            if( _target.position.z < _thisTrans.position.z )
            {
                if( UnityEngine.Random.Range( 0, 100 ) < 10 )
                {
                    _state = MissileState.TargetLost;
                    HideTargetPointGUI();

                    if (_targetPlayer._fighterPlayInfo != null)
					{
                        _targetPlayer._fighterPlayInfo.AddDodgeCount();
                    }

					return;
				}

                _currentPointTargetTime = 0f;
                _currentSpeed = 1f;

                _state = MissileState.ThrustState;
            }

            distance = originDir.magnitude;
            ShowTargetPointGUI( distance );

            // No isHitPercent is passed, so there is no dodge roll; a hit sets Explosion, which
            // runs on the next step.
            HitCheck( distance );
		}

        void ThrustState()
		{
            if( _target == null )
            {
                _state = MissileState.TargetLost;
                HideTargetPointGUI();
                return;
            }

            // Coasts down toward 0.1 while turning.
            _currentSpeed = Mathf.Lerp( _currentSpeed, 0.1f, Time.fixedDeltaTime  );
            Vector3 dir = _target.position - _thisTrans.position;            
            // Steers toward -z whatever the target is doing; x and y control ease to zero.
            SetMoveDirControl( Vector3.back );
            _thisTrans.position += new Vector3( _currentHorizontal * _horizontalSpeed, _currentVertical * _verticalSpeed, _currentForward * _forwadSpeed ) * _currentSpeed * Time.fixedDeltaTime;
             
            // The target is far enough ahead again to home in from a fresh aim point.
            if( dir.z > _backMoveDistance )
            {
                ResetPointTarget( dir.z, MissileState.HomingState );
                _currentPointTargetTime = 0f;
                _state = MissileState.HomingState;
            }

            if( _currentLifeTime >= _lifeTime )
            {
                _state = MissileState.Explosion;
                return;
            }

            float distance = dir.magnitude;
            ShowTargetPointGUI( distance );

            HitCheck( distance );
		}
        void TargetLostState()
		{
            // No steering: keeps the last blended heading at _minSpeed, since the target may be
            // gone.
            _thisTrans.position += new Vector3( _currentHorizontal * _horizontalSpeed, _currentVertical * _verticalSpeed, _currentForward * _forwadSpeed ) * _minSpeed * Time.fixedDeltaTime;

			if( _currentLifeTime >= _lifeTime )
			{
				_state = MissileState.Explosion;
			}
		}


        public override void Init( Vector3 position, Fighter player, Fighter target, SkillType skillType )
        {
            base.Init( position, player, target, skillType );

            // Seeding from the clock and the missile's own ID makes aim points differ between
            // missiles, also those of one salvo.
            UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks + GetInstanceID();
            // Overrides the TargetLost set by base.Init; with no target, LaunchState switches to
            // TargetLost on its first step.
            _state = MissileState.LaunchState;
            // Restores the trail that Boom set to zero.
            _trailRenderer.time = 2f;

            _currentSpeed = _minSpeed;
            _currentPointTargetTime = 0f;

            if( _target == null )
            {
				return;
			}

            float distance = _target.position.z - _thisTrans.position.z;
            // The first aim point lies on the far plane.
            ResetPointTarget( distance, MissileState.ThrustState );
        }
    
		public override void Hide()
        {
		}

        Vector3 GetPointTarget()
        {
            BoundPointTargetCircle();
            return _pointTargetWorldPosition;
        }

        /// <summary>
        /// Forces the aim point onto the current plane's z and pulls its x,y offset from the target
        /// back inside the radius. For example, radius 4 and offset (6,8) of length 10 becomes
        /// (2.4,3.2). Running this on every read keeps the point tied to a moving target.
        /// </summary>
        void BoundPointTargetCircle()
        {
            Vector3 tmp = _pointTargetWorldPosition;
            tmp.z = _target.position.z - _currentDivisionCircleIndex * _aroundDivisionDistance;

            Vector2 dirPoint = _pointTargetWorldPosition - _target.position;
            if( dirPoint.sqrMagnitude > _currentDivisionCircleRadiusSize * _currentDivisionCircleRadiusSize )
            {
                dirPoint = dirPoint.normalized * _currentDivisionCircleRadiusSize;
                tmp.x = _target.position.x + dirPoint.x;
                tmp.y = _target.position.y + dirPoint.y;
            }

            _pointTargetWorldPosition = tmp;
        }

        

        /// <summary>
        /// Returns the same radius, half of _aroundDivisionMaxCircle, for every plane index.
        /// </summary>
        float GetCurrentCircleRadiusSize( int divisionCircleIndex )
        {
            return _aroundDivisionMaxCircle * 0.5f;
        }

        /// <summary>
        /// Unlike Init, this leaves state, skill type, travel sign and aim point unchanged when a
        /// target is given.
        /// </summary>
        public override void InitReversal(Vector3 position, Fighter player, Fighter target)
		{
			_thisTrans.position = position;
			_targetPlayer = target;
			if( target == null )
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
			_targetPointRenderer.material.color = Color.green;
			_audioSource.PlayOneShot( _launchSound );
		}
    }
}
