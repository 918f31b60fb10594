/*
 * A laser hazard that spins around its local z axis and reacts to trigger contacts by their tag.
 */
using UnityEngine;
using Exploder;
using DuelX;

public class ObstacleLaser : MonoBehaviour
{
	public Transform _axis;
	public float _speed = 45f;
	private Vector3 _rotAxis = Vector3.forward;
    public Transform[] _laserTrans;

	void Update()
	{
		// Speed is in degrees per second, scaled by frame time.
		_axis.localEulerAngles += (_rotAxis * Time.deltaTime) * _speed;
	}

	public void OnEnable()
	{
        for(int i=0; i<_laserTrans.Length; ++i)
            _laserTrans[i].localEulerAngles = _rotAxis * Random.Range(0, 181);
	}

	public void OnTriggerEnter(Collider other)
	{
		switch(other.tag)
		{
			case "Player" :
				PoolingSystem.Instance.InstantiateAPS("MissileExplosion", other.transform.position, Quaternion.identity);
				// Players take 1 damage with no source given, and bullets are set to explode.
				other.GetComponent<Fighter>().Damage(null, 1);
				break;
			case "Enemy" :
				PoolingSystem.Instance.InstantiateAPS("MissileExplosion", other.transform.position, Quaternion.identity);
				break;
			case "Bullet" :
				other.GetComponent<Bullet>().state = MissileState.Explosion;
				break;
		}
	}
}
