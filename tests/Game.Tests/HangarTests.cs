using System.Collections.Generic;
using System.Linq;
using Brasavel;
using DuelX;
using UnityEngine;
using Xunit;

/// <summary>The hangar, the gear list, gear detail, upgrade, mixing and the collection.</summary>
public class HangarTests
{
	/// <summary>A guest past the first tutorial goes from the map back to Main and into the hangar.</summary>
	static void StartInHangar()
	{
		TestGame.StartAtMain();
		TestGame.Send("Main", "InfoButton");
		EngineHost.Run(2);
	}

	/// <summary>Host input lines, one after the other (README).</summary>
	static void Play(params string[] lines)
	{
		foreach (string line in lines)
		{
			string[] words = line.Split(' ');
			if (words[0] == "wait") EngineHost.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
			else if (words[0] == "tap") TestGame.Tap();
			else TestGame.Send(words[0], words[1], words.Length > 2 ? words[2] : null);
		}
	}

	/// <summary>
	/// The shop of this period offers the given planes; the player, with gold for them (the daily
	/// bonus and more missions would pay it), buys them from its first slots and goes back to Main.
	/// </summary>
	static void BuyPlanes(params int[] kinds)
	{
		TestGame.SaveShopLineup(kinds.Concat(new[] { 41, 42, 43, 44, 45, 46 }).Take(6).ToArray());
		MoneySystem.instance.AddMoney(MoneyKind.Gold, kinds.Sum(kind => PlaneManager.instance.GetPlaneInfo(kind).goldPrice));

		Play("Main ShopButton");
		for (int i = 0; i < kinds.Length; i++)
			Play("GearSlot" + i + " OnClick", "_buyPopupGUI BuyButton", "tap");
		Play("Shop BackButton", "wait 1");
	}

	static PlaneInfo Current { get { return PlaneInventory.instance.currentPlaneInfo; } }

	static int Gold { get { return MoneySystem.instance.GetMoney(MoneyKind.Gold); } }

	/// <summary>The saved copy of a plane in the profile's plane list.</summary>
	static Dictionary<string, object> SavedPlane(int uid)
	{
		Dictionary<string, object> list = (Dictionary<string, object>)MsJson.Deserialize(Profile.instance.planeList);
		return (Dictionary<string, object>)list[uid.ToString()];
	}

	/// <summary>The planes on the gear list's page, in order.</summary>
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

	static int[] Kinds(IEnumerable<PlaneInfo> planes)
	{
		return planes.Select(plane => plane.planeKind).ToArray();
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
	public void ArrowsAndTheListChangeTheCurrentPlaneAndTheProfileKeepsIt()
	{
		string dataPath = TestGame.StartPastMission3();
		// Sparrow Mk.I and Mk.II join the starter, Sparrow Mk.III, which stays current in the next session.
		BuyPlanes(1, 2);
		TestGame.Restart(dataPath);
		PlaneInventory inventory = PlaneInventory.instance;
		Play("Main InfoButton", "wait 2");
		Info info = (Info)StateBase.currentState;
		Assert.Equal("Sparrow Mk.III", info._gearInfoGUI._planeName.text);
		Assert.False(info._left.activeSelf);

		Play("Info RightButton", "Info RightButton", "wait 1");
		Assert.Equal(2, Current.planeKind);
		Assert.Same(Current, PlayFighterManager.instance.player.planeInfo);
		Assert.Equal("Sparrow Mk.II", info._gearInfoGUI._planeName.text);
		Assert.Equal(inventory.PlaneInfoToUID(Current), Profile.instance.currentPlaneUID);
		Assert.False(info._right.activeSelf);
		Play("Info LeftButton", "wait 1");
		Assert.Equal(1, Current.planeKind);
		Assert.True(info._left.activeSelf && info._right.activeSelf);

		// The list opens in level order: the starter, with the missions' workmanship, comes first.
		Play("Info ShowPlaneListView", "wait 1", "GearCell(Clone) OnClick", "wait 1");
		Assert.Equal(3, Current.planeKind);
		Assert.Equal("Sparrow Mk.III", info._gearInfoGUI._planeName.text);
		Assert.Equal(inventory.PlaneInfoToUID(Current), Profile.instance.currentPlaneUID);
		Assert.True(info._infoGUIAll.activeSelf);
		Play("Info ViewButton");
		Assert.False(info._infoGUIAll.activeSelf);
		Play("Info ViewButton", "Info BackButton");
		Assert.Equal(GameState.Main, StateBase.gameState);

		// The next session starts with the same plane.
		TestGame.Restart(dataPath);
		Assert.Equal(new[] { 3, 1, 2 }, Kinds(PlaneInventory.instance.planes.Values));
		Assert.Equal(3, Current.planeKind);
	}

	[Fact]
	public void GearListSortsTheOwnedPlanesAndTheChosenOneBecomesCurrent()
	{
		TestGame.StartPastMission3();
		BuyPlanes(1, 2);
		// Sparrow Mk.I (type G) goes to level 10; Sparrow Mk.II (type D, level 1) stays current.
		Play("Main InfoButton", "wait 2", "Info RightButton", "GameManager SetGearEXPMax", "Info RightButton", "wait 1");
		Play("Info ShowPlaneListView", "wait 1");
		GearListView list = GearListView.instance;
		// Level order: 900, 130 and no workmanship; the current plane is marked.
		Assert.Equal(new[] { 1, 3, 2 }, Kinds(Shown(list)));
		Assert.True(list._uiGrid.transform.GetChild(2).GetComponent<PlaneCell>()._choiceGUI.activeSelf);

		// Type order D, G, I: the marked current plane comes first and can't be chosen.
		Play("GearListView(Clone) TypeSort", "wait 1");
		Assert.Equal(new[] { 2, 1, 3 }, Kinds(Shown(list)));
		Play("GearCell(Clone) OnClick");
		Assert.True(list.gameObject.activeSelf);
		Assert.Equal(2, Current.planeKind);

		Play("GearListView(Clone) LevelSort", "wait 1", "GearCell(Clone) OnClick", "wait 1");
		Assert.False(list.gameObject.activeSelf);
		Assert.Equal(1, Current.planeKind);
		Assert.Equal("10", ((Info)StateBase.currentState)._gearInfoGUI._level.text);
	}

	static int StatSum(PlaneInfo plane)
	{
		return plane.totalHp + plane.totalSp + plane.totalMissileMinimum + plane.totalMissileFullCount + (int)plane.totalSkillCoolTimeBonus;
	}

	[Fact]
	public void AssemblySpendsItsCostRaisesTheMainGearAndUsesUpBothSubGears()
	{
		TestGame.StartPastMission3();
		BuyPlanes(1, 2, 4);
		// Each plane in turn to level 10; the last, Kestrel Mk.I, stays current as the main gear.
		Play("Main InfoButton", "wait 2", "GameManager SetGearEXPMax");
		for (int i = 0; i < 3; i++)
			Play("Info RightButton", "GameManager SetGearEXPMax");
		Play("wait 1", "Info MixButton");
		PlaneInventory inventory = PlaneInventory.instance;
		int mainUID = inventory.PlaneInfoToUID(Current);
		int stats = StatSum(Current);
		MixGUI mix = ((Info)StateBase.currentState)._mixGUI;
		MixMainGearView view = mix._mainGearView;
		Assert.Equal("Kestrel Mk.I", view._mainGearCell._name.text);

		// The list opens in level order (the starter first), then by type (Sparrow Mk.II first).
		Play("SubGearCell0 OnClick", "wait 1", "GearCell(Clone) OnClick");
		Play("SubGearCell1 OnClick", "wait 1", "GearListView(Clone) TypeSort", "wait 1", "GearCell(Clone) OnClick");
		Assert.Equal(new[] { 3, 2 }, Kinds(view._subGearCell.Select(cell => cell.planeInfo)));

		Play("_mainGearView AssembleButton");
		Assert.Equal("1000", view._goldCost.text);
		Assert.Equal("10", view._jewelCost.text);
		// Without jewels the popup stays for the gold.
		MoneySystem.instance.ConsumeMoney(MoneyKind.Jewel, MoneySystem.instance.GetMoney(MoneyKind.Jewel));
		MoneySystem.instance.AddMoney(MoneyKind.Gold, 1000);
		int gold = Gold;
		Play("_mainGearView AssembleJewelButton", "tap");
		Assert.True(view._assembleCostPopup.activeSelf);
		Play("_mainGearView AssembleGoldButton", "wait 3");

		Assert.True(mix._mixResultView.activeSelf);
		Assert.Equal(gold - 1000, Gold);
		Assert.Equal(1, Current.assembleCount);
		Assert.Equal(GearGrade.Red, Current.gearGrade);
		Assert.True(StatSum(Current) > stats);
		Assert.Equal("1", mix._resultAssembleCount.text);
		Dictionary<string, object> saved = SavedPlane(mainUID);
		Assert.Equal(1L, saved["AssembleCount"]);
		Assert.Equal((long)GearGrade.Red, saved["GearGrade"]);
		Assert.Equal(new[] { 1, 4 }, Kinds(inventory.planes.Values));
		Assert.Equal(2, ((Dictionary<string, object>)MsJson.Deserialize(Profile.instance.planeList)).Count);
		// The used-up kinds stay collected.
		Assert.Equal(new[] { 1, 2, 3, 4 }, inventory.collectionList);

		// The gear list reopens in the type order (both type G: owned order); the assembly order puts
		// the assembled gear first.
		Play("_mixGUI CloseMixResult", "_mainGearView CloseButton", "Info ShowPlaneListView", "wait 1");
		Assert.Equal(new[] { 1, 4 }, Kinds(Shown(GearListView.instance)));
		Play("GearListView(Clone) AssembleSort", "wait 1");
		Assert.Equal(new[] { 4, 1 }, Kinds(Shown(GearListView.instance)));
	}

	[Fact]
	public void MixWantsALevel10MainGearAndRefusesASubGearBelowLevel10()
	{
		TestGame.StartPastMission3();
		BuyPlanes(1);
		Play("Main InfoButton", "wait 2", "Info MixButton");
		MixGUI mix = ((Info)StateBase.currentState)._mixGUI;
		Assert.False(mix.gameObject.activeSelf);
		Assert.Equal("The gear must reach level 10 first.", MessageBox.instance._yesNoPopup._message.text);

		Play("_yesNoPopup IdentifyButton", "GameManager SetGearEXPMax", "Info MixButton");
		MixMainGearView view = mix._mainGearView;
		Assert.True(mix.gameObject.activeSelf);
		Assert.Equal("10", view._mainGearCell._level.text);
		Play("_mainGearView AssembleButton");
		Assert.False(view._assembleCostPopup.activeSelf);
		Assert.Equal("Please choose a gear.", MessageBox.instance._messageLabel.text);
		Play("tap");

		// By type Sparrow Mk.I (G, level 1) comes before the main gear (I).
		Play("SubGearCell0 OnClick", "wait 1", "GearListView(Clone) TypeSort", "wait 1", "GearCell(Clone) OnClick");
		Assert.Null(view._subGearCell[0].planeInfo);
		Assert.Equal("You need player level 10.", MessageBox.instance._messageLabel.text);
		Assert.False(mix.gameObject.activeSelf);
		Play("tap");
		Assert.True(mix.gameObject.activeSelf);
		Assert.False(AssembleManager.instance.enableAssemble);
	}

	[Fact]
	public void CollectionShowsEveryKindWithItsOwnStatsAndKeepsTheCollectedOnes()
	{
		TestGame.StartPastMission3();
		// Sparrow Mk.I, bought and raised to level 10, and an S-class gear, Kestrel Mk.II.
		BuyPlanes(1, 52);
		Play("Main InfoButton", "wait 2", "Info RightButton", "GameManager SetGearEXPMax", "Info BackButton", "wait 1");
		Assert.Equal(new[] { 1, 3, 52 }, PlaneInventory.instance.collectionList);
		Assert.Equal("[1,3,52]", Profile.instance.collectionGearList);

		Play("Main CollectionButton", "wait 1");
		CollectionViewGUI collection = CollectionViewGUI.instance;
		Assert.False(StateBase.currentState.gameObject.activeSelf);
		PlaneCell[] cells = collection._uiGrid.GetComponentsInChildren<PlaneCell>();
		Assert.Equal(Enumerable.Range(1, 9), cells.Select(cell => cell.planeInfo.planeKind));
		// A cell shows the kind's stats, not those of the player's raised plane.
		Play("CollectionCell(Clone) OnClick");
		Assert.True(collection._gearinfo.activeSelf);
		Assert.Equal("5", collection._hpvalue.text);
		Assert.Equal("100", collection._spvalue.text);
		Play("CollectionViewGUI(Clone) GearInfoClose", "CollectionViewGUI(Clone) SClassSort", "wait 1");
		Assert.Equal(Enumerable.Range(51, 9), collection._uiGrid.GetComponentsInChildren<PlaneCell>().Select(cell => cell.planeInfo.planeKind));

		Play("CollectionViewGUI(Clone) Close", "wait 1");
		Assert.Equal(GameState.Main, StateBase.gameState);
		Assert.True(StateBase.currentState.gameObject.activeSelf);
	}

	[Fact]
	public void CollectionWaitsForMission3()
	{
		TestGame.StartAtMain();
		TestGame.Send("Main", "CollectionButton");
		Assert.Equal(GameState.Main, StateBase.gameState);
		Assert.True(StateBase.currentState.gameObject.activeSelf);
		Assert.Equal("Clear mission 3 to open this.", MessageBox.instance._yesNoPopup._message.text);
	}
}
