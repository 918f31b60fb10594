namespace Exploder
{
	/// <summary>
	/// Different types of fadeout effects
	/// </summary>
	public enum FadeoutOptions {
		/// <summary>
		/// Does not apply any effect
		/// </summary>
		None,
		/// <summary>
		/// Fades out the alpha channel
		/// </summary>
		FadeoutAlpha,
		/// <summary>
		/// Scales the objects down
		/// </summary>
		ScaleDown
	}
}
