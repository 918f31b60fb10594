// The game's own microbot swarm: the skill object of MicrobotSkill, small bots that fly to the owner's target and attack it.
using UnityEngine;
using DuelX;

/// <summary>
/// For the given time the bots fly from their owner to the owner's current target and strike it
/// every _attackInterval seconds. With no target they wait beside the owner. Then they go inactive.
/// </summary>
public class Microbot : MonoBehaviour
{
	public float _flyTime = 0.5f;
	public float _attackInterval = 1.5f;
	public Vector3 _waitOffset = new Vector3(0f, 1.5f, 0f);

	private Transform _thisTrans;
	private Fighter _owner;
	private Fighter _target;
	private float _duration;
	private float _currentTime;
	private float _flyProgress;
	private float _currentAttackTime;

	void Awake()
	{
		_thisTrans = transform;
	}

	public void StartBots(Fighter owner, float duration)
	{
		_owner = owner;
		_duration = duration;
		_currentTime = 0f;
		_target = null;
		_flyProgress = 0f;
		_currentAttackTime = 0f;

		gameObject.SetActive(true);
		_thisTrans.position = owner.thisTrans.position + _waitOffset;
	}

	void FixedUpdate()
	{
		float deltaTime = Time.fixedDeltaTime;
		_currentTime += deltaTime;

		if (_owner == null || _currentTime >= _duration)
		{
			gameObject.SetActive(false);
			return;
		}

		// A new target makes the bots fly out again from their owner.
		if (_owner.target != _target)
		{
			_target = _owner.target;
			_flyProgress = 0f;
			_currentAttackTime = 0f;
		}

		Vector3 start = _owner.thisTrans.position + _waitOffset;
		if (_target == null || _target.hp <= 0)
		{
			_thisTrans.position = start;
			return;
		}

		_flyProgress = Mathf.Clamp(_flyProgress + deltaTime / _flyTime, 0f, 1f);
		_thisTrans.position = Vector3.Lerp(start, _target.thisTrans.position, _flyProgress);
		_thisTrans.LookAt(_target.thisTrans.position);

		if (_flyProgress < 1f)
		{
			return;
		}

		_currentAttackTime += deltaTime;
		if (_currentAttackTime >= _attackInterval)
		{
			_currentAttackTime = 0f;
			_target.Damage(_owner, 1);
		}
	}
}
