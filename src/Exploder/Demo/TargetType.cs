using UnityEngine;

namespace Exploder.Demo
{
	/// <summary>
	/// What type did we target using the input
	/// </summary>
	public enum TargetType {
		/// <summary>
		/// DestroyableObject is 0 and the default, not None at 3.
		/// </summary>
		DestroyableObject,
		UseObject,
		Default,
		None
	}
}
