// The game's own map block: the scenery of the current background map, whose ground pieces are laid again ahead of the camera.
using UnityEngine;

/// <summary>
/// The ground pieces lie one after another along z, each _blockLength long. A piece the camera has
/// left behind by more than its length is moved ahead of the others, so the ground never ends.
/// </summary>
public class MapObjectBlock : MonoBehaviour
{
	public Transform[] bottomBackground;
	public float _blockLength = 1000f;

	private Vector3[] _startPositions;

	void Awake()
	{
		_startPositions = new Vector3[bottomBackground.Length];
		for (int i = 0; i < bottomBackground.Length; i++)
		{
			_startPositions[i] = bottomBackground[i].localPosition;
		}
	}

	public void MapUpdate(Transform cam)
	{
		// A cut-scene may put the camera inside the map; the ground then holds still.
		if (IsInBlock(cam))
		{
			return;
		}

		float span = _blockLength * bottomBackground.Length;
		for (int i = 0; i < bottomBackground.Length; i++)
		{
			Transform piece = bottomBackground[i];
			if (cam.position.z - piece.position.z > _blockLength)
			{
				piece.position += Vector3.forward * span;
			}
		}
	}

	/// <summary>Puts the ground pieces back where the map laid them.</summary>
	public void Reset()
	{
		if (_startPositions == null)
		{
			return;
		}
		for (int i = 0; i < bottomBackground.Length; i++)
		{
			bottomBackground[i].localPosition = _startPositions[i];
		}
	}

	bool IsInBlock(Transform trans)
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			if (t == transform)
			{
				return true;
			}
		}
		return false;
	}
}
