// The game's own ArcGun shot: the pooled bullet of ArcGunSkill, which stays on its firing transform and strikes its target with arcs for the skill's duration.
using UnityEngine;
using DuelX;

/// <summary>
/// Sits on the firing transform, faces the target and strikes it once every _hitInterval seconds
/// while the target is within _range. When its life runs out it goes back to the pool.
/// </summary>
public class ArcGunBullet : Bullet
{
	public float _hitInterval = 1f;
	public float _range = 60f;

	private Transform _fireTrans;
	private float _currentHitTime;

	void FixedUpdate()
	{
		float deltaTime = Time.fixedDeltaTime;
		_currentLifeTime += deltaTime;

		if (_fireTrans != null)
		{
			_thisTrans.position = _fireTrans.position;
		}

		if (_currentLifeTime >= _lifeTime)
		{
			HideTargetPointGUI();
			Hide();
			gameObject.DestroyAPS();
			return;
		}

		if (_state != MissileState.HomingState)
		{
			return;
		}

		// A target that is gone or already down ends the strikes; the shot stays until its life ends.
		if (_target == null || _player == null || _targetPlayer == null || _targetPlayer.hp <= 0)
		{
			_state = MissileState.TargetLost;
			HideTargetPointGUI();
			return;
		}

		Vector3 toTarget = _target.position - _thisTrans.position;
		float distance = toTarget.magnitude;
		if (distance > 0f)
		{
			_thisTrans.rotation = Quaternion.LookRotation(toTarget);
		}
		ShowTargetPointGUI(distance);

		_currentHitTime += deltaTime;
		if (_currentHitTime >= _hitInterval && distance <= _range)
		{
			_currentHitTime = 0f;
			_targetPlayer.Damage(_player, 1);
		}
	}

	public override void Init(Vector3 position, Fighter player, Fighter target, SkillType skillType)
	{
		base.Init(position, player, target, skillType);
		_state = target == null ? MissileState.TargetLost : MissileState.HomingState;
		_currentHitTime = 0f;
		_fireTrans = null;
	}

	/// <summary>
	/// Turned back by a reflecting shield: the shot now comes from the reflecting player and strikes
	/// its old owner.
	/// </summary>
	public override void InitReversal(Vector3 position, Fighter player, Fighter target)
	{
		_thisTrans.position = position;
		_player = player;
		_targetPlayer = target;
		_target = target == null ? null : target.thisTrans;
		_state = target == null ? MissileState.TargetLost : MissileState.HomingState;
		_fireTrans = player == null ? null : player.thisTrans;
		_currentLifeTime = 0f;
		_currentHitTime = 0f;
		_startDir = (target != null && target.thisTrans.position.z < position.z) ? -1f : 1f;
	}

	public override void Hide()
	{
	}

	/// <summary>The transform the shot follows, normally the skill object on the firing plane.</summary>
	public Transform fireTrans
	{
		set { _fireTrans = value; }
	}
}
