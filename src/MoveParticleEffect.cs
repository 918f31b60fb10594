// The game's own movement particles: the clouds and speed particles that show the flight's speed around the camera.
using UnityEngine;

/// <summary>
/// Follows the camera along x and z; the cloud keeps the height the background gives it. The
/// particles emit only while moving.
/// </summary>
public class MoveParticleEffect : MonoBehaviour
{
	public ParticleSystem _cloud;
	public ParticleSystem _speedParticle;

	public void SetState(bool isMove)
	{
		_cloud.enableEmission = isMove;
		_speedParticle.enableEmission = isMove;
	}

	public void EffectUpdate(Transform cam)
	{
		Vector3 pos = transform.position;
		pos.x = cam.position.x;
		pos.z = cam.position.z;
		transform.position = pos;
	}
}
