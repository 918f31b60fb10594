// The game's own square backdrop: the frames around the play area that pass by during a fight.
using UnityEngine;

/// <summary>
/// The frames stand one after another along z, _interval apart. In a fight each frame the camera
/// has passed is moved ahead of the others; out of a fight they hold still.
/// </summary>
public class Square : MonoBehaviour
{
	public Transform[] _frames;
	public float _interval = 50f;

	private bool _isMove;

	/// <summary>
	/// At a fight's reset point the frames are laid again from z 0 and start passing by; otherwise
	/// they stop.
	/// </summary>
	public void Reset(bool isFightResetPoint)
	{
		_isMove = isFightResetPoint;
		if (!isFightResetPoint)
		{
			return;
		}
		for (int i = 0; i < _frames.Length; i++)
		{
			Vector3 pos = _frames[i].position;
			pos.z = i * _interval;
			_frames[i].position = pos;
		}
	}

	public void SquareUpdate(Transform cam)
	{
		if (!_isMove)
		{
			return;
		}

		float span = _interval * _frames.Length;
		for (int i = 0; i < _frames.Length; i++)
		{
			Transform frame = _frames[i];
			if (cam.position.z - frame.position.z > _interval)
			{
				frame.position += Vector3.forward * span;
			}
		}
	}
}
