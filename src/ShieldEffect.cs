/*
 * Fades the renderer's _TintColor alpha down by one unit per second and then destroys the object;
 * reading renderer.material gives this renderer its own material instance, so the fade affects
 * only this object, and a starting alpha of 1 disappears after about one second.
 */
using UnityEngine;
using System.Collections;

public class ShieldEffect : MonoBehaviour
{
	public Material _material;
	public Color _color;

	void Start()
	{
		_material = GetComponent<Renderer>().material;
		_color = _material.GetColor("_TintColor");
		
		StartCoroutine(ShieldLife());
	}

	IEnumerator ShieldLife()
	{
		while(_color.a > 0)
		{
			_color.a -= Time.deltaTime;
			_material.SetColor("_TintColor", _color);

			yield return null;
		}

		Destroy(gameObject);
	}
}
