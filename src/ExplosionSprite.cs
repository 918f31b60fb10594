/*
 * When enabled, plays its sound if the sound option is on, then returns itself to the pool after
 * _lifeTime seconds.
 */
using UnityEngine;
using System.Collections;
using DuelX;

public class ExplosionSprite : MonoBehaviour {
    public float _lifeTime;
    public AudioSource _audioSource;

    public void OnEnable() {
		if (Option.enableSound)
        {
			_audioSource.Play();
        }
        StartCoroutine(Hide());
    }

    IEnumerator Hide() {
        yield return new WaitForSeconds(_lifeTime);
        gameObject.DestroyAPS();
    }
}
