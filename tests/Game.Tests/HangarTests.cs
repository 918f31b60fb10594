using System.Collections.Generic;
using Brasavel;
using DuelX;
using UnityEngine;
using Xunit;

/// <summary>Jobs 12-17: the hangar, the gear list, gear detail, upgrade, mixing and the collection.</summary>
public class HangarTests
{
	/// <summary>A guest past the first tutorial goes from the map back to Main and into the hangar.</summary>
	static void StartInHangar()
	{
		TestGame.StartPastFirstTutorial();
		TestGame.Send("ScenarioMap", "BackButton");
		EngineHost.Run(1);
		// What the map did on the way is the map's own business (its tests); from here on the hangar's.
		EngineHost.Exceptions.Clear();
		TestGame.Send("Main", "InfoButton");
		EngineHost.Run(2);
	}

	/// <summary>The saved copy of a plane in the profile's plane list.</summary>
	static Dictionary<string, object> SavedPlane(int uid)
	{
		Dictionary<string, object> list = (Dictionary<string, object>)MsJson.Deserialize(Profile.instance.planeList);
		return (Dictionary<string, object>)list[uid.ToString()];
	}

	[Fact]
	public void GearDetailShowsTheStatsSkillsAndTheLevelEachSkillNeeds()
	{
		StartInHangar();
		TestGame.Send("Info", "ShowDetailGearInfo");
		EngineHost.Run(1);

		DetailGearInfoGUI detail = DetailGearInfoGUI._detailGearInfoGUI;
		Assert.Equal("Sparrow Mk.III", detail._planeName.text);
		Assert.Equal("1", detail._level.text);
		Assert.Equal("5", detail._mainStat._hp.text);
		Assert.Equal("100", detail._mainStat._sp.text);
		Assert.Equal("8", detail._mainStat._missileFullCount.text);
		// A B-class gear has two skill slots, both still shut at level 1.
		Assert.True(detail._skillSlot._skillIcon[1].gameObject.activeSelf);
		Assert.False(detail._skillSlot._skillIcon[2].gameObject.activeSelf);
		Assert.True(detail._skillSlot._skillIcon[0].color.a < 1f);
		Assert.Equal("Shock Wave", detail._skillName.text);
		Assert.Equal("Needs level 1", detail._skillEnableLevel.text);

		TestGame.Send("DetailGearInfo(Clone)", "SkillSlot2");
		Assert.Equal("Plasma Shield", detail._skillName.text);
		Assert.Equal("SP 30", detail._skillSp.text);

		TestGame.Send("DetailGearInfo(Clone)", "CloseGUI");
		EngineHost.Run(1);
		Assert.False(DetailGearInfoGUI._detailGearInfoGUI);
		Assert.Equal(GameState.Info, StateBase.gameState);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WorkmanshipFromTheResultAndTheDebugHookRaisesTheGearAndIsSaved()
	{
		StartInHangar();
		PlaneInventory inventory = PlaneInventory.instance;
		int uid = inventory.PlaneInfoToUID(inventory.currentPlaneInfo);
		// Tutorial 113's result paid 10 workmanship.
		Assert.Equal(10L, SavedPlane(uid)["TotalWorkmanship"]);
		Assert.Equal("10/100", ((Info)StateBase.currentState)._gearInfoGUI._workmanship.text);

		TestGame.Send("GameManager", "SetGearEXPMax");
		TestGame.Send("Info", "BackButton");
		TestGame.Send("Main", "InfoButton");

		GearInfoGUI panel = ((Info)StateBase.currentState)._gearInfoGUI;
		Assert.Equal("10", panel._level.text);
		Assert.Equal("100/100", panel._workmanship.text);
		Assert.Equal(Color.white, panel._skillSlot._skillIcon[1].color);
		Dictionary<string, object> saved = SavedPlane(uid);
		Assert.Equal(900L, saved["TotalWorkmanship"]);
		Assert.Equal(2L, saved["SkillOpenCount"]);
		Dictionary<string, object> upgrade = (Dictionary<string, object>)((List<object>)saved["UpgradeStat"])[0];
		Assert.Equal(1L, upgrade["Hp"]);
		Assert.Equal(15L, upgrade["Sp"]);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WorkmanshipLevelsOpenSkillsAndUpgradeStatsAtTheirGates()
	{
		TestGame.StartAsGuest();
		PlaneInfo plane = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(3));

		plane.AddWorkmanship(199f);
		Assert.Equal(2, plane.level);
		Assert.Equal(0, plane.upgradeStat[0]._hp);

		plane.AddWorkmanship(1f);
		Assert.Equal(3, plane.level);
		Assert.Equal(1, plane.upgradeStat[0]._hp);
		Assert.Equal(0, plane.skillOpenCount);

		plane.AddWorkmanship(200f);
		Assert.Equal(5, plane.level);
		Assert.Equal(1, plane.skillOpenCount);
		Assert.Equal(0, plane.upgradeStat[0]._sp);

		plane.AddWorkmanship(200f);
		Assert.Equal(7, plane.level);
		Assert.Equal(15, plane.upgradeStat[0]._sp);
		Assert.Equal(0f, plane.upgradeStat[0]._skillCoolTimeBonus);

		// Level 10 is the top: 900 workmanship, every slot open; more is not kept.
		plane.AddWorkmanship(5000f);
		Assert.Equal(10, plane.level);
		Assert.Equal(900f, plane.totalWorkmanship);
		Assert.Equal(2, plane.skillOpenCount);
		Assert.Equal(1f, plane.upgradeStat[0]._skillCoolTimeBonus);
	}
}
