// Stand-in for NGUI's UITweener and its TweenPosition, TweenScale and TweenRotation: one run from `from` to the value
// the transform had when the tween first ran (NGUI's `to` lives in the missing prefab data), in unscaled time.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;

	bool _hasTo;
	float _factor;

	/// <summary>Records the end value from the transform as it is now.</summary>
	protected abstract void CaptureTo();

	/// <summary>Applies the value at t (0 = from, 1 = to).</summary>
	protected abstract void Sample(float t);

	void EnsureTo()
	{
		if (!_hasTo)
		{
			CaptureTo();
			_hasTo = true;
		}
	}

	public void ResetToBeginning()
	{
		EnsureTo();
		_factor = 0f;
		Sample(0f);
	}

	public void PlayForward()
	{
		if (_factor >= 1f)
			_factor = 0f;
		enabled = true;
	}

	void Update()
	{
		EnsureTo();
		_factor = duration > 0f ? _factor + Time.unscaledDeltaTime / duration : 1f;
		if (_factor >= 1f)
		{
			_factor = 1f;
			Sample(1f);
			enabled = false;
			return;
		}
		Sample(_factor);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from = Vector3.zero;
	Vector3 _to;

	protected override void CaptureTo()
	{
		_to = transform.localPosition;
	}

	protected override void Sample(float t)
	{
		transform.localPosition = Vector3.Lerp(from, _to, t);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	Vector3 _to;

	protected override void CaptureTo()
	{
		_to = transform.localScale;
	}

	protected override void Sample(float t)
	{
		transform.localScale = Vector3.Lerp(from, _to, t);
	}
}

/// <summary>Turns from no rotation to the local rotation captured first.</summary>
public class TweenRotation : UITweener
{
	Vector3 _to;

	protected override void CaptureTo()
	{
		_to = transform.localEulerAngles;
	}

	protected override void Sample(float t)
	{
		transform.localRotation = Quaternion.Euler(Vector3.Lerp(Vector3.zero, _to, t));
	}
}
