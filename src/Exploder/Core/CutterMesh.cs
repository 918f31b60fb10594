using UnityEngine;

namespace Exploder.Core
{
	/// <summary>
	/// A struct, so copies share the Mesh reference but not the centroid.
	/// </summary>
	public struct CutterMesh {
		public Mesh mesh;
		/// <summary>
		/// Centroid in local space of the object
		/// </summary>
		public Vector3 centroid;	
	}
}
