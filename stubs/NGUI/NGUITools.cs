// Stand-in for NGUI's NGUITools (the camera lookup) and NGUIText (the label alignment enum).
using UnityEngine;

public static class NGUITools
{
	/// <summary>The first enabled camera on an active object whose culling mask includes the layer, else null.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		if (layer < 0 || layer > 31)
			return null;
		int mask = 1 << layer;
		foreach (Camera cam in Object.FindObjectsOfType<Camera>())
		{
			if (cam.isActiveAndEnabled && (cam.cullingMask & mask) != 0)
				return cam;
		}
		return null;
	}
}

public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified,
	}
}
