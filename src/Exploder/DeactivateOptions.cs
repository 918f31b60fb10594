namespace Exploder
{
	/// <summary>
	/// Never is 0, so an unset field means no deactivation; Timeout is 2.
	/// </summary>
	public enum DeactivateOptions {

		/// <summary>
		/// Never deactivate the given objects after creation.
		/// </summary>
		Never,
		/// <summary>
		/// Deactivate the object after it leaves the camera. Will only be activated before explosion again
		/// </summary>
		OutsideOfCamera,
		/// <summary>
		/// Deactivate the object after the given timeout. Will only be activated again if it had to be activated by the explosion again.
		/// </summary>
		Timeout
		
	}
}
