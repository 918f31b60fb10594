// Stand-in for NGUI's UIRect and UIPanel: the base of widgets and panels. Anchors keep nothing (no layout engine here).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>The nearest UIRect on an ancestor, or null.</summary>
	public UIRect parent
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIRect[] rects = t.gameObject.GetComponents<UIRect>();
				if (rects.Length > 0)
					return rects[0];
			}
			return null;
		}
	}

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
	}

	public void ResetAnchors()
	{
	}
}

public class UIPanel : UIRect
{
}
