/*
 * Fires a straight shot that waits _launcherDelayTime in Launch, then appears at the shooter's
 * current position and flies at _speed toward an aim point scattered around where the target stood
 * at Init. In Homing the heading is recomputed every step. A hit within 1.5 units deals damage,
 * and passing the target along the travel sign counts a dodge. In either case the shot enters
 * TargetLost and coasts on its last heading until its life ends, then returns to the pool.
 * _outcomeCounted stops TargetLost from counting a dodge after a hit or an earlier dodge.
 */
using UnityEngine;

using UnityConsts;

namespace DuelX
{
	public class LaserCannonBullet : Bullet
	{
		private Vector3 _pointTarget;
		private Vector3 _moveDir;
		public GameObject _missileModeling;
		
		public float _launcherDelayTime;
		private float _currentLauncherTime;

		public float _speed = 0f;

		private bool _outcomeCounted;
		
		void FixedUpdate()
		{
			float deltaTime = Time.fixedDeltaTime;
			_currentLifeTime += deltaTime;
			switch( _state )
			{
			case MissileState.LaunchState:
				LaunchState( deltaTime );
				break;
				
			case MissileState.HomingState:
				HomingState( deltaTime );
				break;
				
			case MissileState.TargetLost:
				TargetLostState( deltaTime );
				break;
				
			case MissileState.Explosion:
				ExplosionState();
				break;
			}
		}
		
		void LaunchState( float deltaTime )
		{
			if( _target == null || _player == null )
			{
				_state = MissileState.TargetLost;
				HideTargetPointGUI();
				return;
			}
			
			_currentLauncherTime += deltaTime;
			if( _currentLauncherTime >= _launcherDelayTime )
			{
				_state = MissileState.HomingState;
				// Starts from where the shooter is now, not from the Init position; the model is
				// shown only at this point.
				_thisTrans.position = _player.thisTrans.position;
				_missileModeling.SetActive( true );

				float distance = ( _target.position - _thisTrans.position ).magnitude;
				float deltaValue = distance / _speed;
				float deltaDistance = _targetPlayer._currentSpeed * deltaValue;
				
				
				
                deltaValue += deltaDistance/_speed;
			}
			
			// During the delay the marker sits at the aim point's x,y on the target's z plane.
			ShowTargetPointGUI( _pointTarget );
		}
		
		void HomingState( float deltaTime )
		{
			if( _target == null || _player == null )
			{
				_state = MissileState.TargetLost;
				HideTargetPointGUI();
				return;
			}
			
            Vector3 moveDir = _pointTarget.SetPositionZ( _target.position.z ) - _thisTrans.position;
			
			// Kept in a field so TargetLost keeps flying on the same heading.
			_moveDir = moveDir.normalized;		
			transform.rotation = Quaternion.LookRotation( _moveDir );		
			transform.position += _moveDir * deltaTime * _speed;
			
			// Running out of life while in Homing counts as a dodge.
			if( _currentLifeTime >= _lifeTime )
			{
				if( _trailRenderer )
				{
					_trailRenderer.time = 0f;
				}
				Hide();
				gameObject.DestroyAPS();
				
				if ( _targetPlayer._fighterPlayInfo != null)
				{
					_targetPlayer._fighterPlayInfo.AddDodgeCount();
				}

                return;
			}
			
			ShowTargetPointGUI( _pointTarget );
			HitCheck( ( _target.position - _thisTrans.position ).magnitude);
			// _startDir flips the "past the target" test. With -1, target z 10 and shot z 8, -10 <
			// -8 holds, so the shot has passed.
			if( !_outcomeCounted && _startDir * _target.position.z < _startDir * _thisTrans.position.z )
			{
				_state = MissileState.TargetLost;
				_outcomeCounted = true;
				if( _targetPlayer._fighterPlayInfo != null )
				{
					_targetPlayer._fighterPlayInfo.AddDodgeCount();
				}
			}
		}
		
		/// <summary>
		/// Uses a wider 1.5 radius, makes no dodge roll, and sets TargetLost rather than Explosion,
		/// so the shot keeps flying after a hit.
		/// </summary>
		public override bool HitCheck (float distance, bool isHitPercent = false)
		{
			if( distance <= 1.5f ) // 맞았다!				
			{
				_state = MissileState.TargetLost;
				_outcomeCounted = true;
				if( _targetPlayer != null && _player != null )
				{
					_targetPlayer.Damage( _player, 1 );
				}
				return true;
			}
			return false;
		}
		
		void TargetLostState( float deltaTime )
		{
			transform.position += _moveDir * deltaTime * _speed;
			
			if( _currentLifeTime >= _lifeTime )
			{
				if( _trailRenderer )
				{
					_trailRenderer.time = 0f;
				}
				Hide();
				gameObject.DestroyAPS();

				// A dodge is counted here only if no hit or earlier dodge was recorded.
				if ( !_outcomeCounted && _targetPlayer != null && _targetPlayer._fighterPlayInfo != null)
				{
					_targetPlayer._fighterPlayInfo.AddDodgeCount();
				}
			}
		}
		
		public override void Init( Vector3 position, Fighter player, Fighter target, SkillType skillType )
		{
			base.Init( position, player, target, skillType );
			
			UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks + GetInstanceID();
			_state = MissileState.LaunchState;
			
			_currentLauncherTime = 0f;
			_outcomeCounted = false;
			
			if( target != null )
			{
				_startDir = (target.thisTrans.position.z - position.z < 0) ? -1 : 1;
            }
            else
            {
                _startDir = 1f;
            }
			
            // The int overload of Random.Range excludes 10, so the unit circle is scaled by a
            // whole number from 3 to 9.
            Vector2 rndPos = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(3, 10);

            // Without a target, the offset is added to the previous aim point.
            if (null != target)
                _pointTarget = target.thisTrans.position;

			_pointTarget.x += rndPos.x;
			_pointTarget.y += rndPos.y;
		}
		
		public override void Hide()
		{
		}

		public override void InitReversal( Vector3 position, Fighter player, Fighter target)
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
			_outcomeCounted = false;
			_targetPointRenderer.material.color = Color.green;
			_audioSource.PlayOneShot( _launchSound );

			if( target != null && target.thisTrans.position.z < position.z )
			{
				_startDir = -1f;
			}
			else
			{
				_startDir = 1f;
			}
		}
	}
}
