/*
 * Moves a straight shot along _moveDir at _speed each physics step and checks for colliders on the
 * "Gear" layer within one unit. The first collider whose tag differs from the shooter's takes 1
 * damage if it has a Fighter, and the shot explodes. _state is not used. Init fires along +z,
 * while InitReversal aims from the shooter toward the target.
 */
using UnityEngine;

using UnityConsts;

namespace DuelX
{
	public class MachinGunBullet : Bullet
	{
		private LayerMask _layer;
		public float _speed = 100f;
		private Vector3 _moveDir;

		void Start()
		{
			_layer = 1 << LayerMask.NameToLayer( "Gear" );
		}

		void FixedUpdate()
		{
			_thisTrans.position += _moveDir * _speed * Time.fixedDeltaTime;

			Collider[] colls = Physics.OverlapSphere( _thisTrans.position, 1f, _layer );
			for( int i = 0; i < colls.Length; ++i )
			{
				// With a collider in range but no shooter, the step ends here before life time
				// advances.
				if( _player == null )
				{
					return;
				}

				if( colls[i].tag != _player.tag )
				{
					Fighter fighter = colls[i].GetComponent<Fighter>();
					if( fighter != null )
					{
						fighter.Damage( _player, 1 );
					}
					// Explodes on any collider with a different tag, whether or not it has a
					// Fighter.
					ExplosionState();
					return;
				}
			}

			if( _target != null )
			{
				ShowTargetPointGUI( _thisTrans.position );
			}
            else
            {
                HideTargetPointGUI();
            }

			_currentLifeTime += Time.fixedDeltaTime;
			if( _currentLifeTime > _lifeTime )
			{
				ExplosionState();
			}
		}

		public override void Init( Vector3 position, Fighter player, Fighter target, SkillType skillType )
		{
			base.Init( position, player, target, skillType );
			_moveDir = Vector3.forward;
			_startDir = 1f;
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
			_targetPointRenderer.material.color = Color.green;

			if( target != null && target.thisTrans.position.z < position.z )
			{
				_startDir = -1f;
			}
			else
			{
				_startDir = 1f;
			}

			if( target != null )
			{
				_moveDir = ( target.thisTrans.position - player.thisTrans.position ).normalized;
			}
		}


		public Vector3 moveDir
		{
			// Setting the direction also turns the shot to face it.
			set{ _moveDir = value; _thisTrans.rotation = Quaternion.LookRotation(_moveDir); }
			get{ return _moveDir; }
		}
	}
}
