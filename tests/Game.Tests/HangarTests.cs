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
		TestGame.BackToMain();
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

	[Fact]
	public void HangarShowsTheCurrentPlaneAndBackReturnsToMain()
	{
		StartInHangar();
		Info info = (Info)StateBase.currentState;
		Assert.Equal(GameState.Info, StateBase.gameState);
		Assert.Equal("Hangar", info._titleLabel.text);
		Assert.Same(PlaneInventory.instance.currentPlaneInfo, info._gearInfoGUI.planeInfo);
		Assert.Equal("Sparrow Mk.III", info._gearInfoGUI._planeName.text);
		// The only plane is the first: no left arrow, and right finds nothing further.
		Assert.False(info._left.activeSelf);
		TestGame.Send("Info", "RightButton");
		Assert.Same(PlaneInventory.instance.currentPlaneInfo, info._gearInfoGUI.planeInfo);

		TestGame.Send("Info", "ViewButton");
		Assert.False(info._infoGUIAll.activeSelf);
		TestGame.Send("Info", "ViewButton");
		Assert.True(info._infoGUIAll.activeSelf);

		TestGame.Send("Info", "BackButton");
		Assert.Equal(GameState.Main, StateBase.gameState);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void GearListSortsByLevelTypeAndAssemblyAndReportsTheChosenPlane()
	{
		StartInHangar();
		PlaneInfo low = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(3));
		PlaneInfo high = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(2));
		high.AddWorkmanship(500f);
		PlaneInfo assembled = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(51));
		assembled.AddWorkmanship(200f);
		assembled.assembleCount = 2;
		Dictionary<int, PlaneInfo> planes = new Dictionary<int, PlaneInfo> { { 1, low }, { 2, assembled }, { 3, high } };
		PlaneInfo chosen = null;

		GearListView list = GearListView.instance;
		list.ShowGearListGUI(planes, new List<PlaneInfo>(), plane => chosen = plane, null);
		EngineHost.Run(0.2f);
		Assert.Equal(new[] { high, assembled, low }, Shown(list));

		list.AssembleSort();
		EngineHost.Run(0.2f);
		Assert.Equal(new[] { assembled, high, low }, Shown(list));

		list.TypeSort();
		EngineHost.Run(0.2f);
		List<PlaneInfo> byType = Shown(list);
		for (int i = 1; i < byType.Count; i++)
			Assert.True(byType[i - 1].planeType >= byType[i].planeType);

		list.LevelSort();
		EngineHost.Run(0.2f);
		PlaneCell second = list._uiGrid.transform.GetChild(1).GetComponent<PlaneCell>();
		Tap(second);
		Assert.Same(assembled, chosen);
		Assert.False(list.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>A tap on one of several buttons of the same name, as NGUI delivers it.</summary>
	static void Tap(Component button)
	{
		foreach (EventDelegate onClick in button.GetComponent<UIButton>().onClick.ToArray())
			onClick.Execute();
		EngineHost.Frame();
	}

	static List<PlaneInfo> Shown(GearListView list)
	{
		List<PlaneInfo> shown = new List<PlaneInfo>();
		for (int i = 0; i < list._uiGrid.transform.childCount; i++)
		{
			PlaneCell cell = list._uiGrid.transform.GetChild(i).GetComponent<PlaneCell>();
			if (cell) shown.Add(cell.planeInfo);
		}
		return shown;
	}

	[Fact]
	public void MixOpensOnlyForALevel10MainGearAndAsksForTwoSubGears()
	{
		StartInHangar();
		Info info = (Info)StateBase.currentState;
		TestGame.Send("Info", "MixButton");
		Assert.False(info._mixGUI.gameObject.activeSelf);
		Assert.Equal("The gear must reach level 10 first.", MessageBox.instance._yesNoPopup._message.text);

		TestGame.Send("GameManager", "SetGearEXPMax");
		TestGame.Send("Info", "MixButton");
		MixMainGearView view = info._mixGUI._mainGearView;
		Assert.True(info._mixGUI.gameObject.activeSelf);
		Assert.Same(PlaneInventory.instance.currentPlaneInfo, AssembleManager.instance.mainGear);
		Assert.Equal("10", view._mainGearCell._level.text);

		TestGame.Send("_mainGearView", "AssembleButton");
		Assert.False(view._assembleCostPopup.activeSelf);
		Assert.Equal("Please choose a gear.", MessageBox.instance._messageLabel.text);

		// The only plane is the main gear: the list offers nothing to pick.
		Tap(view._subGearCell[0]);
		Assert.True(GearListView.instance.gameObject.activeSelf);
		Assert.Single(Shown(GearListView.instance));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SubGearsMustBeLevel10AndAssemblyCostsGoldOrJewels()
	{
		StartInHangar();
		TestGame.Send("GameManager", "SetGearEXPMax");
		TestGame.Send("Info", "MixButton");
		MixMainGearView view = ((Info)StateBase.currentState)._mixGUI._mainGearView;

		PlaneInfo young = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(2));
		young.AddWorkmanship(890f);
		view._subGearCell[0].SetSelectGear(young);
		Assert.Null(view._subGearCell[0].planeInfo);
		Assert.Equal("You need player level 10.", MessageBox.instance._messageLabel.text);
		TestGame.Tap();

		PlaneInfo first = new PlaneInfo(PlaneManager.instance.GetPlaneInfo(2));
		first.AddWorkmanship(900f);
		PlaneInfo second = new PlaneInfo(first);
		view._subGearCell[0].SetSelectGear(first);
		view._subGearCell[1].SetSelectGear(second);
		Assert.True(AssembleManager.instance.enableAssemble);

		TestGame.Send("_mainGearView", "AssembleButton");
		Assert.True(view._assembleCostPopup.activeSelf);
		Assert.Equal("1000", view._goldCost.text);
		Assert.Equal("10", view._jewelCost.text);

		// Less than 1000 gold and no jewels pay for neither: the popup stays for the other currency.
		// The daily bonus is random: the purse is set to 50 gold and no jewels.
		MoneySystem money = MoneySystem.instance;
		money.ConsumeMoney(MoneyKind.Gold, money.GetMoney(MoneyKind.Gold) - 50);
		money.ConsumeMoney(MoneyKind.Jewel, money.GetMoney(MoneyKind.Jewel));
		int gold = 50;
		TestGame.Send("_mainGearView", "AssembleGoldButton");
		TestGame.Send("_mainGearView", "AssembleJewelButton");
		Assert.True(view._assembleCostPopup.activeSelf);
		Assert.False(view._assembleEffect.activeSelf);
		Assert.Equal(gold, MoneySystem.instance.GetMoney(MoneyKind.Gold));
		Assert.Equal(0, PlaneInventory.instance.currentPlaneInfo.assembleCount);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CollectionWaitsForMission3()
	{
		TestGame.StartPastFirstTutorial();
		TestGame.BackToMain();
		EngineHost.Exceptions.Clear();
		TestGame.Send("Main", "CollectionButton");
		Assert.Equal(GameState.Main, StateBase.gameState);
		Assert.True(StateBase.currentState.gameObject.activeSelf);
		Assert.Equal("Clear mission 3 to open this.", MessageBox.instance._yesNoPopup._message.text);
		Assert.Empty(EngineHost.Exceptions);
	}
}
