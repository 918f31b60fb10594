/*
 * Fires a beam drawn with a LineRenderer that widens and then narrows over _fireTime while growing
 * from this object toward a target or 500 units forward. While the beam touches a target it
 * scatters pooled explosion effects around it; afterwards a Fighter target takes 1000 damage and
 * any other object is shattered with Exploder. The Exploder singleton's settings are changed for
 * that blast and set to other values when the explosion finishes.
 */
using UnityEngine;
using System.Collections;
using Exploder;
using Exploder.Utils;

public class ProvidenceIonCanon : MonoBehaviour
{
    private Transform _thisTrans;
    private LineRenderer _lineRenderer;
    private Material _material;

    public float _canonSpeed;
    /// <summary>
    /// Fixed step of the beam loops; each step waits this long in scaled time, so step counts do
    /// not depend on frame rate.
    /// </summary>
    private float _deltaTime = 0.02f;

    public float _fireTime;
    public float _maxWidth;
    private float _currentWidth;
    private float _distance;

    private Transform _target;
    public float _explosionArea;
    private GameObject[] _explosion = new GameObject[2];
    /// <summary>
    /// Minimum time between scattered explosion effects; _currentDelay below counts toward it.
    /// </summary>
    private float _effectDelay = 0.2f;

    public AudioClip _fireSound;
    public AudioClip _fireLoopSound;
    private float _currentDelay;

    private void Start()
    {
        _thisTrans = transform;
        _lineRenderer = GetComponent<LineRenderer>();
        _material = _lineRenderer.materials[0];
        _lineRenderer.SetPosition(0, _thisTrans.position);
        _lineRenderer.SetPosition(1, _thisTrans.position);
    }

    /// <summary>
    /// Without a target the beam points along the current forward and is capped at 500 units.
    /// </summary>
    public void Fire(Transform target = null)
    {
        _currentWidth = 0f;
        _distance = 0f;

        float maxDistance = 500f;
        _target = target;
        if (target != null)
        {
            _target = target;
            // Beam length equals the distance to the target, and the object turns to face it.
            maxDistance = (_thisTrans.position - target.position).magnitude;
            _thisTrans.LookAt(_target.position);
        }
        StartCoroutine(IonCanon(maxDistance));
    }

    private IEnumerator IonCanon(float maxDistance)
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.PlayOneShot(_fireSound);
        // Plays the fire one-shot and also starts the source's own clip, which runs until the beam
        // ends.
        audioSource.Play();

        _lineRenderer.SetPosition(0, _thisTrans.position);

        // Width rises and falls at the same rate, so each half takes half of _fireTime; maxWidth 2
        // and fireTime 1 give 4 per second, 0.08 per step, about 25 steps up and 25 down.
        float widthSpeed = _maxWidth * 2f / _fireTime;
        while (true)
        {
            _currentWidth += widthSpeed * _deltaTime;
            if (_currentWidth >= _maxWidth)
            {
                _currentWidth = _maxWidth;
                _lineRenderer.SetPosition(1, _thisTrans.position + _thisTrans.forward * _distance);
                _lineRenderer.SetWidth(_currentWidth, _currentWidth);
                break;
            }

            _distance += _deltaTime * _canonSpeed;
            // Clamping by assignment makes the exact equality test below hold once the beam
            // reaches its end.
            if (_distance >= maxDistance)
            {
                _distance = maxDistance;
            }

            if (_target != null && _distance == maxDistance)
            {
                TargetEffect(_deltaTime);
            }

            _lineRenderer.SetPosition(1, _thisTrans.position + _thisTrans.forward * _distance);
            _lineRenderer.SetWidth(_currentWidth, _currentWidth);
            yield return new WaitForSeconds(_deltaTime);
        }

        // Second phase narrows the beam at the same rate; the length keeps growing if it has not
        // reached the end yet.
        while (true)
        {
            _currentWidth -= widthSpeed * _deltaTime;
            if (_currentWidth <= 0)
            {
                _currentWidth = 0f;
                _lineRenderer.SetPosition(1, _thisTrans.position + _thisTrans.forward * _distance);
                _lineRenderer.SetWidth(_currentWidth, _currentWidth);
                break;
            }

            _distance += _deltaTime * _canonSpeed;
            if (_distance >= maxDistance)
            {
                _distance = maxDistance;
            }
            if (_target != null && _distance == maxDistance)
            {
                TargetEffect(_deltaTime);
            }

            _lineRenderer.SetPosition(1, _thisTrans.position + _thisTrans.forward * _distance);
            _lineRenderer.SetWidth(_currentWidth, _currentWidth);
            yield return new WaitForSeconds(_deltaTime);
        }

        audioSource.Stop();

        if (_target != null)
        {
            // Fighters take damage; any other object is shattered with Exploder.
            DuelX.Fighter targetFighter = _target.GetComponent<DuelX.Fighter>();

            if (targetFighter != null)
            {
                targetFighter.Damage(null, 1000);
            }
            else
            {
                // Exploder only breaks objects with this tag.
                _target.tag = "Exploder";
                ExploderObject exploder = ExploderSingleton.ExploderInstance;
                // Small force and no spin make the pieces fall heavily; OnExplosion sets other
                // values once this explosion finishes.
                exploder.Radius = 20f;
                exploder.Force = 0.1f;
                exploder.FragmentOptions.MaxAngularVelocity = 0.1f;
                exploder.FragmentOptions.UseGravity = true;
                exploder.transform.position = ExploderUtils.GetCentroid(_target.gameObject);
                exploder.Explode(OnExplosion);
            }
            // Explosion effects continue around the target for three more seconds.
            StartCoroutine(TargetExplosionEffect(3f));
        }
    }

    /// <summary>
    /// Runs when the Exploder instance reports progress; acts only when the explosion is finished.
    /// </summary>
    private void OnExplosion(float time, ExploderObject.ExplosionState state)
    {
        if (state == ExploderObject.ExplosionState.ExplosionFinished)
        {
            ExploderObject exploder = ExploderSingleton.ExploderInstance;
            exploder.Radius = 1f;
            exploder.Force = 40f;
            exploder.FragmentOptions.MaxAngularVelocity = 7f;
            exploder.FragmentOptions.UseGravity = false;
        }
    }

    private void TargetEffect(float deltaTime)
    {
        // Adds time until the delay is reached, so at the 0.02 s step an effect appears about
        // every tenth step; the counter carries over between calls and coroutines.
        _currentDelay += deltaTime;
        if (_currentDelay >= _effectDelay)
        {
            _currentDelay = 0f;
            PoolingSystem.Instance.InstantiateAPS("SpecialShipExplosion", _target.position + Random.insideUnitSphere * _explosionArea, Quaternion.identity);
        }
    }

    /// <summary>
    /// One large shockwave is spawned at the target and destroyed after 5 seconds, while smaller
    /// bursts continue for the given time using real frame time.
    /// </summary>
    private IEnumerator TargetExplosionEffect(float time)
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/Particle/Large_Explosive_Wave"));
        obj.transform.position = _target.position;
        Destroy(obj, 5f);
        while (time > 0)
        {
            yield return new WaitForEndOfFrame();
            time -= Time.deltaTime;

            TargetEffect(Time.deltaTime);
        }

    }
}
