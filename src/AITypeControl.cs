using DuelX;

/// <summary>
/// Attaches an AITypeTendency to the fighter (or reuses the one it has) and sets it from the
/// actor's data.
/// </summary>
public static class AITypeControl
{
	public static void SetAITendency(AIFighter fighter, AIType aiType, SkillKind favoriteSkill, float defencePhaseTime, float markPhaseTime)
	{
		AITypeTendency tendency = fighter.aiTendency as AITypeTendency;
		if (tendency == null)
		{
			tendency = fighter.gameObject.AddComponent<AITypeTendency>();
			fighter.aiTendency = tendency;
		}
		tendency.Set(fighter, aiType, favoriteSkill, defencePhaseTime, markPhaseTime);
	}
}
