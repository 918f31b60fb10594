// Stand-in for the Exploder asset's ExploderObject: there are no mesh fragments, so Explode hides the objects
// tagged "Exploder" within Radius and, on a later frame as the asset does, reports the explosion finished.
using System.Collections.Generic;
using UnityEngine;

namespace Exploder
{
	public class ExploderObject : MonoBehaviour
	{
		public enum ExplosionState
		{
			ExplosionFinished
		}

		public delegate void OnExplosion(float timeMS, ExplosionState state);

		public float Radius = 1.0f;
		public float Force = 40.0f;
		public FragmentOption FragmentOptions = new FragmentOption();

		readonly List<OnExplosion> _finished = new List<OnExplosion>();

		public void Explode(OnExplosion callback)
		{
			Vector3 centre = transform.position;
			foreach (Transform target in FindObjectsOfType<Transform>())
			{
				if (target.tag == "Exploder" && Vector3.Distance(target.position, centre) <= Radius)
					target.gameObject.SetActive(false);
			}
			if (callback != null)
				_finished.Add(callback);
		}

		void Update()
		{
			OnExplosion[] finished = _finished.ToArray();
			_finished.Clear();
			foreach (OnExplosion callback in finished)
				callback(0.0f, ExplosionState.ExplosionFinished);
		}
	}
}
