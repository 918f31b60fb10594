/*
 * Each Vector3 overload returns a copy of a position with one axis replaced. Each Transform
 * overload builds that copy and assigns it back as the world position, because a Vector3 property
 * returns a copy and can't be changed in place. The Get methods read one world-position component.
 */
using UnityEngine;

public static class UnityTransformExtensions
{
	public static void SetPositionX(this Transform t, float newX)
	{
		t.position = SetPositionX(t.position, newX); ;
	}

	public static Vector3 SetPositionX(this Vector3 v3, float newX)
	{
		return new Vector3(newX, v3.y, v3.z);
	}

	public static void SetPositionY(this Transform t, float newY)
	{
		t.position = SetPositionY(t.position, newY); ;
	}

	public static Vector3 SetPositionY(this Vector3 v3, float newY)
	{
		return new Vector3(v3.x, newY, v3.z);
	}

	public static void SetPositionZ(this Transform t, float newZ)
	{
		t.position = SetPositionZ(t.position, newZ); ;
	}

	public static Vector3 SetPositionZ(this Vector3 v3, float newZ)
	{
		return new Vector3(v3.x, v3.y, newZ);
	}

	public static float GetPositionX(this Transform t)
	{
		return t.position.x;
	}

	public static float GetPositionY(this Transform t)
	{
		return t.position.y;
	}

	public static float GetPositionZ(this Transform t)
	{
		return t.position.z;
	}

}
