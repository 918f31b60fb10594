// Stand-in for NGUI's UIToggle: a checked state that runs its onChange delegates when it changes; a tap (NGUI's OnClick message) flips it.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool _started;
	bool _isActive;

	/// <summary>Before Start, the value is startsActive; Start applies it.</summary>
	public bool value
	{
		get { return _started ? _isActive : startsActive; }
		set
		{
			if (!_started)
			{
				startsActive = value;
				return;
			}
			if (_isActive == value)
				return;
			_isActive = value;
			foreach (EventDelegate del in onChange.ToArray())
				del.Execute();
		}
	}

	public bool isChecked
	{
		get { return value; }
		set { this.value = value; }
	}

	void Start()
	{
		_started = true;
		value = startsActive;
	}

	void OnClick()
	{
		if (enabled)
			value = !value;
	}
}
