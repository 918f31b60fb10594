// Stand-in for NGUI's UIGrid, UITable and UIScrollView: the grid lays its active children out in one column; the others do nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	const float CellHeight = 100f;

	/// <summary>When set, the grid repositions on its next Update.</summary>
	public bool repositionNow { get; set; }

	/// <summary>The active children, in order.</summary>
	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (child.gameObject.activeSelf)
				list.Add(child);
		}
		return list;
	}

	/// <summary>Puts the active children in a column down from the grid's origin.</summary>
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
			list[i].localPosition = new Vector3(0f, -i * CellHeight, 0f);
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}
}

public class UITable : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition()
	{
	}
}
