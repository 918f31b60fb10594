/*
 * Base class for pooled projectiles that fly at a Fighter, each carrying a MissileState that its
 * subclass advances in its own physics step. Init, or InitReversal in subclasses, must run after
 * Awake, because it uses the cached transform and audio source. It records the shooter and the
 * target, picks a travel sign along z and plays the launch sound. Subclasses move the projectile,
 * test for hits with HitCheck and show or hide the target marker. ExplosionState starts Boom,
 * which spawns an effect and hands the object back to the pool one frame later.
 */
using UnityEngine;
using System.Collections;

using UnityConsts;

namespace DuelX
{
	public abstract class Bullet : MonoBehaviour
	{
		protected Transform 		_thisTrans				= null;
		public float				_lifeTime				= 10f;
		public Transform 			_target					= null;
		protected Fighter 			_targetPlayer			= null;
		protected Fighter 			_player					= null;
		protected MissileState 		_state;
		protected float 			_currentLifeTime		= 0f;

		public TrailRenderer		_trailRenderer			= null;
		public AudioClip 			_launchSound			= null;
		protected AudioSource 		_audioSource			= null;

		public Transform			_targetPointGUI			= null;
		public Renderer				_targetPointRenderer	= null;
		public float				_targetPointGUIMaxSize;
		public float				_targetPointGUIMinSize;

		private SkillType			_skillType;

		/// <summary>
		/// Travel sign along z: -1 when the target starts at a lower z than the launch point, and
		/// +1 otherwise or when there is no target.
		/// </summary>
		public float				_startDir;

		private void Awake()
		{
			_thisTrans = transform;
			_audioSource = GetComponent<AudioSource> ();
		}
		
		protected virtual void ExplosionState()
		{
			StartCoroutine (Boom ());
		}
		/// <summary>
		/// Hides the marker and spawns the pooled "MissileExplosion" effect one unit ahead in z. It
		/// zeroes the trail so a reused object shows no old streak, then waits one frame before
		/// returning the object to the pool.
		/// </summary>
		public IEnumerator Boom()
		{
			HideTargetPointGUI ();
			PoolingSystem.Instance.InstantiateAPS ("MissileExplosion", _thisTrans.position + Vector3.forward, Quaternion.identity);
			if (_trailRenderer) {
				_trailRenderer.time = 0f;
			}
			Hide ();
			yield return null;
			gameObject.DestroyAPS();
		}
		public virtual void Init( Vector3 position, Fighter player, Fighter target, SkillType skillType )
		{
			_skillType = skillType;
			_thisTrans.position = position;
			_targetPlayer = target;
			if( target == null )
			{
				_startDir = 1f;
				_state = MissileState.TargetLost;
				_target = null;
			}
			else
			{
				if( target.thisTrans.position.z < position.z )
				{
					_startDir = -1f;
				}
				else
				{
					_startDir = 1f;
				}
				_target = target.thisTrans;
			}
			_player = player;
			_currentLifeTime = 0f;
			// The tint is reset on every launch because ShowTargetPointGUI may have left it red.
			_targetPointRenderer.material.SetColor( "_TintColor", Color.green );
			_audioSource.PlayOneShot( _launchSound );
		}

		public void OnEnable()
		{
			// Runs on every enable, so a pooled object picks up the current sound option each time
			// it is reused.
			GetComponent<AudioSource>().mute = !Option.enableSound;
		}

		public virtual MissileState state
		{
			set { _state = value; }
			get { return _state; }
		}

		/// <summary>
		/// The marker shows only for shots fired by a Fighter tagged "Enemy" that are within 15
		/// units, placed at the shot's x,y on the target's z plane. Scale is max minus min ×
		/// distance, with that product clamped to 0..min. With min 0.5 and max 2, a distance of 0.4
		/// gives 1.8, and any distance of 1 or more gives 1.5. The marker turns red at 5 units or
		/// less.
		/// </summary>
		protected void ShowTargetPointGUI(float distance)
		{
			if( _player == null || _player.tag != "Enemy" )
			{
				HideTargetPointGUI ();
				return;
			}

			if( distance > 15f )
			{
				HideTargetPointGUI ();
				return;
			}

			if( !_targetPointGUI.gameObject.activeSelf )
			{
				_targetPointGUI.gameObject.SetActive( true );
			}

			Vector3 targetPoint = _thisTrans.position;
			targetPoint.z = _target.position.z;

			_targetPointGUI.position = targetPoint;
			_targetPointGUI.rotation = Quaternion.identity;
			_targetPointGUI.localScale = Vector3.one * (_targetPointGUIMaxSize - Mathf.Clamp(_targetPointGUIMinSize * distance, 0f, _targetPointGUIMinSize));

			if( distance <= 5f )
			{
				_targetPointRenderer.material.SetColor ("_TintColor", Color.red);
			}
			else
			{
				_targetPointRenderer.material.SetColor ("_TintColor", Color.green);
			}
		}

		/// <summary>
		/// Variant for a fixed marker position: shown for any shooter not tagged "Player", at full
		/// scale, on the target's z plane.
		/// </summary>
		protected void ShowTargetPointGUI(Vector2 pointTargetPosition)
		{
			if( _player == null || _player.tag == "Player" )
			{
                return;
			}

			if( !_targetPointGUI.gameObject.activeSelf )
			{
				_targetPointGUI.gameObject.SetActive( true );
			}

			_targetPointGUI.position = new Vector3( pointTargetPosition.x, pointTargetPosition.y, _target.position.z );
			_targetPointGUI.rotation = Quaternion.identity;
			_targetPointGUI.localScale = Vector3.one;
		}

		protected void HideTargetPointGUI()
		{
			if( _targetPointGUI == null )
				return;

			if( _targetPointGUI.gameObject.activeSelf )
			{
				_targetPointGUI.gameObject.SetActive( false );
			}
		}

		public virtual bool HitCheck( float distance, bool isHitPercent = false )
		{
			// A hit needs a distance of 0.5 or less and both fighters set. When the target is
			// tagged "Player" and isHitPercent is true, the scenario's missileDodgePercent decides
			// the outcome. A value of 100 always dodges. Otherwise a roll of 0 to 99 that falls
			// below the percent dodges, but only while the target's horizontal or vertical input
			// exceeds 0.1 in size. Example: at 30 percent, a roll of 12 with horizontal input 0.5
			// dodges, while a roll of 45 hits. A dodge sets TargetLost; a hit sets Explosion and
			// deals 1 damage.
			if( distance <= 0.5f && ( _targetPlayer != null && _player != null ) )
			{
                if (_targetPlayer.tag == "Player")
                {
					if (isHitPercent)
					{
						var playChance = ScenarioManager.instance.currentScenarioInfo.missileDodgePercent;

						if (playChance == 100)
						{

							_state = MissileState.TargetLost;
							HideTargetPointGUI();
							return false;
						}
						else
						{
							var chance = Random.Range(0, 100);
							
							if (chance < playChance)
							{
								if (Mathf.Abs (_targetPlayer.currentHorizontal) > 0.1f || Mathf.Abs (_targetPlayer.currentVertical) > 0.1f)
								{
									_state = MissileState.TargetLost;
									HideTargetPointGUI();
									return false;
								}
							}
						}
					}
				}

				_state = MissileState.Explosion;

				_targetPlayer.Damage(_player, 1);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Used by a flare to take over the missile; the travel sign and state are left as they
		/// were.
		/// </summary>
		public void SetTarget(Fighter fighter)
		{
			_targetPlayer = fighter;
			_target = fighter.transform;
		}

		public SkillType skillType
		{
			get { return _skillType; }
		}

		public float lifeTime
		{
			set { _lifeTime = value; }
		}

		public float currentLifeTime
		{
			set { _currentLifeTime = value; }
		}

		public Fighter player
		{
			get{ return _player; }
		}

		public abstract void Hide();

		public abstract void InitReversal( Vector3 position, Fighter player, Fighter target );
	}
}
