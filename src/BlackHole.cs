// The game's own black hole: the skill object of BlackHoleSkill, which swallows the missiles that come near it.
using UnityEngine;
using DuelX;

/// <summary>
/// Opens beside its owner for a time and keeps that place as the owner flies; every missile of
/// another fighter that comes within the radius is swallowed. It closes again when the time is up.
/// </summary>
public class BlackHole : MonoBehaviour
{
	private Transform _thisTrans;
	private Fighter _owner;
	private Vector3 _localOffset;
	private float _duration;
	private float _radius;
	private float _currentTime;
	private int _layer;

	void Awake()
	{
		_thisTrans = transform;
		_layer = 1 << LayerMask.NameToLayer("Missile");
	}

	/// <summary>Opens the hole at localOffset from the owner for duration seconds, swallowing within radius.</summary>
	public void StartBlackHole(Fighter owner, Vector3 localOffset, float duration, float radius)
	{
		_owner = owner;
		_localOffset = localOffset;
		_duration = duration;
		_radius = radius;
		_currentTime = 0f;

		gameObject.SetActive(true);
		_thisTrans.position = owner.thisTrans.position + localOffset;
		_thisTrans.localScale = Vector3.zero;
	}

	void FixedUpdate()
	{
		float deltaTime = Time.fixedDeltaTime;
		_currentTime += deltaTime;

		// Not started yet, owner gone, or time up: the hole is closed.
		if (_owner == null || _currentTime >= _duration)
		{
			gameObject.SetActive(false);
			return;
		}

		_thisTrans.position = _owner.thisTrans.position + _localOffset;
		// Grows open over the first half second.
		_thisTrans.localScale = Vector3.one * Mathf.Clamp(_currentTime * 2f, 0f, 1f);

		Collider[] cols = Physics.OverlapSphere(_thisTrans.position, _radius, _layer);
		for (int i = 0; i < cols.Length; i++)
		{
			Bullet missile = cols[i].GetComponent<Bullet>();
			if (missile == null || missile.player == _owner || !missile.gameObject.activeSelf)
			{
				continue;
			}
			missile._target = null;
			missile.StartCoroutine(missile.Boom());
		}
	}
}
