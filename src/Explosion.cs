using UnityEngine;
using System.Collections;

public class Explosion : MonoBehaviour {
    public float _lifeTime;

    void OnEnable() {
        StartCoroutine(Remove());
    }

    /// <summary>
    /// Returns the effect to the pool _lifeTime seconds after it is enabled.
    /// </summary>
    IEnumerator Remove() {
        yield return new WaitForSeconds(_lifeTime);
        gameObject.DestroyAPS();
    }
}
