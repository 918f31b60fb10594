using System.Collections.Generic;
using UnityEngine;

public static class GameObjectExtensions
{
	/// <summary>
	/// Turns the object's transform to face worldPos.
	/// </summary>
	public static void LookAt(this GameObject go, Vector3 worldPos)
	{
		go.transform.LookAt(worldPos);
	}

	/// <summary>
	/// The T components of the active objects below go, not those on go itself.
	/// </summary>
	public static T[] GetChildrenComponent<T>(this GameObject go)
	{
		List<T> found = new List<T>();
		Transform trans = go.transform;
		for (int i = 0; i < trans.childCount; i++)
		{
			found.AddRange(trans.GetChild(i).GetComponentsInChildren<T>());
		}
		return found.ToArray();
	}
}
