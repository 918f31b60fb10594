/*
 * Homing missile that starts from a given point on Fire, steers toward its target every frame, and
 * explodes on contact or when its lifetime runs out. Explosion spawns a pooled effect and cuts the
 * trail. One frame later it deactivates the object, which is what lets the launcher fire it again.
 */
using UnityEngine;
using System.Collections;
using DuelX;

public class MissileAnimation : MonoBehaviour
{
    Transform _thisTrans;
    public Transform _target;
    public float _lifeTime;
    float _currentLifeTime;
    public float _speed;
    public float _turnSpeed;
    public TrailRenderer _boostEffect;

    public AudioClip _launchSound;

	// Use this for initialization
	void Awake ()
    {
        _thisTrans = transform;
	}

    public void Fire(Transform target, Vector3 position)
    {
        gameObject.SetActive(true);
        _currentLifeTime = 0;
        _target = target;
        _thisTrans.position = position;
        GetComponent<AudioSource>().PlayOneShot(_launchSound);
        _boostEffect.time = 0.5f;
    }
    // Update is called once per frame
    void Update()
    {
        Vector3 direction = _target.position - _thisTrans.position;
        // Being within 1 unit (squared 1) counts as a hit, and the explosion is placed at the
        // target's position.
        if (direction.sqrMagnitude <= 1)
        {
            StartCoroutine(Explosion(_target.position));
            return;
        }
        _thisTrans.position += _thisTrans.forward * _speed * Time.deltaTime;
        _thisTrans.rotation = Quaternion.Lerp(_thisTrans.rotation, Quaternion.LookRotation(direction), Time.deltaTime * _turnSpeed);
        _currentLifeTime += Time.deltaTime;
        if (_currentLifeTime >= _lifeTime)
        {
            StartCoroutine(Explosion(_thisTrans.position));
        }
    }
    IEnumerator Explosion(Vector3 position)
    {
        PoolingSystem.Instance.InstantiateAPS("MissileExplosion", position, Quaternion.identity);
        
        _boostEffect.time = 0;
        yield return null;
        gameObject.SetActive(false);
    }

}
