// Stand-in for NGUI's UIButtonColor and UIButton: a button runs its onClick delegates when it gets NGUI's OnClick message (the host sends it on a tap).
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public Color defaultColor { get; set; } = Color.white;
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public string normalSprite { get; set; }
	public string hoverSprite { get; set; }
	public string pressedSprite { get; set; }

	void OnClick()
	{
		if (!enabled)
			return;
		// A handler may clear or refill the list, so run over a copy.
		foreach (EventDelegate del in onClick.ToArray())
			del.Execute();
	}
}
