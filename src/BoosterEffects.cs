// The game's own booster effects of a plane model: the jet flames and the burst when the booster fires.
using UnityEngine;

/// <summary>
/// The flames stretch with the speed between normal and booster speed, go out while braking, and
/// the burst emits for a moment each time the booster reaches full power.
/// </summary>
public class BoosterEffects : MonoBehaviour
{
	public Transform[] _flames;
	public ParticleSystem _boosterBurst;
	public float _minLength = 1f;
	public float _maxLength = 2.5f;
	public float _burstTime = 0.5f;

	private Vector3[] _flameScales;
	private float _currentBurstTime;

	void Awake()
	{
		_flameScales = new Vector3[_flames.Length];
		for (int i = 0; i < _flames.Length; i++)
		{
			_flameScales[i] = _flames[i].localScale;
		}
		if (_boosterBurst != null)
		{
			_boosterBurst.enableEmission = false;
		}
	}

	/// <summary>Braking (play true) puts the flames out; they come back when it ends.</summary>
	public void OnBoosterBreak(bool play)
	{
		for (int i = 0; i < _flames.Length; i++)
		{
			_flames[i].gameObject.SetActive(!play);
		}
	}

	public void OnBoosterMaxPower()
	{
		if (_boosterBurst == null)
		{
			return;
		}
		_boosterBurst.enableEmission = true;
		_currentBurstTime = _burstTime;
	}

	public void SetBoosterEffect(float currentSpeed, float normalSpeed, float boosterSpeed)
	{
		float power = 0f;
		if (boosterSpeed > normalSpeed)
		{
			power = Mathf.Clamp((currentSpeed - normalSpeed) / (boosterSpeed - normalSpeed), 0f, 1f);
		}
		float length = Mathf.Lerp(_minLength, _maxLength, power);

		// Before Awake has run (the object never active yet) there are no base scales to stretch.
		if (_flameScales == null)
		{
			return;
		}

		for (int i = 0; i < _flames.Length; i++)
		{
			Vector3 scale = _flameScales[i];
			scale.z *= length;
			_flames[i].localScale = scale;
		}
	}

	void Update()
	{
		if (_currentBurstTime <= 0f)
		{
			return;
		}
		_currentBurstTime -= Time.deltaTime;
		if (_currentBurstTime <= 0f && _boosterBurst != null)
		{
			_boosterBurst.enableEmission = false;
		}
	}
}
