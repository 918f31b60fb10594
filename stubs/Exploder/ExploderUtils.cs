// Stand-in for the Exploder asset's ExploderUtils.
using UnityEngine;

namespace Exploder
{
	public static class ExploderUtils
	{
		/// <summary>The object's position: there is no mesh to take a centre from.</summary>
		public static Vector3 GetCentroid(GameObject obj)
		{
			return obj.transform.position;
		}

		public static void SetActiveRecursively(GameObject obj, bool status)
		{
			obj.SetActive(status);
		}
	}
}
