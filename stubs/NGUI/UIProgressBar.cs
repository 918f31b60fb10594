// Stand-in for NGUI's UIProgressBar, UISlider and UIScrollBar: a value kept within 0..1.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	float _value = 1f;

	public float value
	{
		get { return _value; }
		set { _value = Mathf.Clamp(value, 0f, 1f); }
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}
