/// <summary>
/// Constant identifiers for five achievements (four step clears and the tutorial) and one
/// high-score leaderboard; each value is its constant's name in upper case with an _ID suffix.
/// </summary>
public static class GPGSIds
{
	public const string achievement_fourth_step_clear = "ACHIEVEMENT_FOURTH_STEP_CLEAR_ID";

	public const string achievement_successed_tutorial = "ACHIEVEMENT_SUCCESSED_TUTORIAL_ID";

	public const string leaderboard_high_score = "LEADERBOARD_HIGH_SCORE_ID";

	public const string achievement_second_step_clear = "ACHIEVEMENT_SECOND_STEP_CLEAR_ID";

	public const string achievement_third_step_clear = "ACHIEVEMENT_THIRD_STEP_CLEAR_ID";

	public const string achievement_first_step_clear = "ACHIEVEMENT_FIRST_STEP_CLEAR_ID";
}
