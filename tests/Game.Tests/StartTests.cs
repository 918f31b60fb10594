/*
 * Starts the game up to the account view and checks that the data tables loaded: plane, level,
 * skill, mission-level fuel and actor lookups each answer a sample, and 223 scenarios are counted.
 */
using DuelX;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartUpLoadsTheTablesAndReachesTheAccountView()
	{
		TestGame.StartToAccountView();

		Assert.Equal(GameState.Account, StateBase.gameState);
		Assert.True(GameObject.Find("AccountView"));
		Assert.NotNull(PlaneManager.instance.GetPlaneInfo(3));
		Assert.True(LevelExpData.GetMaxLevel() > 1);
		Assert.Equal(223, ScenarioManager.instance.scenarioInfo.Count);
		Assert.NotNull(SkillManager.instance.GetSkillInfo(SkillKind.Rocket));
		Assert.Equal(3, MissionLevelSystem.instance.NeedFuel(MissionLevel.Hero));
		Assert.NotNull(ActorPlayerManager.instance.GetActorPlayerInfo(1));
	}
}
