// Stand-in for the Exploder asset's ExploderSingleton: makes its object's ExploderObject the shared one.
using UnityEngine;

namespace Exploder.Utils
{
	public class ExploderSingleton : MonoBehaviour
	{
		public static ExploderObject ExploderInstance;

		void Awake()
		{
			ExploderInstance = GetComponent<ExploderObject>();
			if (ExploderInstance == null)
				ExploderInstance = gameObject.AddComponent<ExploderObject>();
		}
	}
}
