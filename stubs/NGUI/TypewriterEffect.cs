// Stand-in for NGUI's TypewriterEffect: "types" its label's text for a short unscaled-time run after it is enabled or reset.
// The label text itself is left whole.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	const float CharsPerSecond = 20f;

	bool _active;
	float _typed;

	public bool isActive
	{
		get { return _active; }
	}

	void OnEnable()
	{
		ResetToBeginning();
	}

	public void ResetToBeginning()
	{
		_active = true;
		_typed = 0f;
	}

	public void Finish()
	{
		_active = false;
	}

	void Update()
	{
		if (!_active)
			return;
		_typed += CharsPerSecond * Time.unscaledDeltaTime;
		UILabel label = GetComponent<UILabel>();
		int length = label != null ? label.text.Length : 0;
		if (_typed >= length)
			_active = false;
	}
}
