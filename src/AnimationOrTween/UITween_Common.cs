namespace AnimationOrTween
{
	/// <summary>
	/// Direction that the tween should play in.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Toggle is 0, so it is the default; Reverse and Forward differ only in sign.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// What to do when the animation finishes.
	/// </summary>

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
