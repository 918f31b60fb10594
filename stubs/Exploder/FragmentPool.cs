// Stand-in for the Exploder asset's FragmentPool: the pool of mesh fragments; none is made here unless something
// adds one.
using UnityEngine;

namespace Exploder
{
	public class FragmentPool : MonoBehaviour
	{
		static FragmentPool _instance;

		public static FragmentPool Instance
		{
			get { return _instance; }
		}

		void Awake()
		{
			_instance = this;
		}
	}
}
