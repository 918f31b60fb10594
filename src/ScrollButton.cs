/*
 * While the button is held, it moves the scroll bar by _scrollDirSpeed per second each frame; the
 * sign sets the direction.
 */
using UnityEngine;
using System.Collections;

public class ScrollButton : MonoBehaviour
{
	public UIScrollBar _scrollBar;
	public int _scrollDirSpeed;
	
	bool _isTouch;
	
	void OnPress(bool isDown)
	{
		_isTouch = isDown;
		if(_isTouch)
		{
			StartCoroutine(ScrollButtonOn());
		}
	}
	
	IEnumerator ScrollButtonOn()
	{
		while(_isTouch == true)
		{
			_scrollBar.value += _scrollDirSpeed * Time.deltaTime;
			yield return null;
		}
	}
}
