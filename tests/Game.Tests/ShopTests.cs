using System.Collections.Generic;
using System.Linq;
using Brasavel;
using DuelX;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>Jobs 18-22: the plane shop, the exchange, items before a mission, the offers after one, the gamble.</summary>
public class ShopTests
{
	/// <summary>A new player past tutorial 113 who has won mission 3, back on Main; what went before is not checked here.</summary>
	static void StartPastMission3()
	{
		TestGame.StartPastFirstTutorial();
		WinMission("3");
		TestGame.Send("ScenarioMap", "BackButton");
		EngineHost.Run(2);
		EngineHost.Exceptions.Clear();
	}

	/// <summary>Plays the mission, wins it with the debug hook and leaves the result view.</summary>
	static void WinMission(string id)
	{
		TestGame.Send("ScenarioManager", "PlayMission", id);
		EngineHost.Run(3);
		TestGame.Send("GameManager", "MissionClear");
		EngineHost.Run(3);
		TestGame.Tap();
		EngineHost.Run(6);
		TestGame.Send("PlayResultView", "NextButton");
		EngineHost.Run(3);
	}

	static int Gold { get { return MoneySystem.instance.GetMoney(MoneyKind.Gold); } }
	static int Jewels { get { return MoneySystem.instance.GetMoney(MoneyKind.Jewel); } }

	static void Give(int gold, int jewels)
	{
		MoneySystem.instance.AddMoney(MoneyKind.Gold, gold);
		MoneySystem.instance.AddMoney(MoneyKind.Jewel, jewels);
	}

	static string YesNoMessage { get { return MessageBox.instance._yesNoPopup._message.text; } }

	/// <summary>The yes/no popup's right-hand button: OK, or the offer to get more money.</summary>
	static void AnswerRight()
	{
		TestGame.Send("_yesNoPopup", "NoButton");
	}

	static ShopExchangeGUI Exchange { get { return StateMainGUI.instance._shopExchange; } }

	static int FirstPlane(System.Func<PlaneInfo, bool> match)
	{
		return Enumerable.Range(1, 110).First(id => match(PlaneManager.instance.GetPlaneInfo(id)));
	}

	/// <summary>The shop of this period, saved with the given planes, as the shop system loads it.</summary>
	static void SaveShopLineup(params int[] kinds)
	{
		var data = MsJson.Deserialize(Profile.instance.ShopData) as Dictionary<string, object>;
		((Dictionary<string, object>)data["Shop"])["ShopPlaneList"] = kinds.ToList();
		Profile.instance.ShopData = MsJson.Serialize(data);
		ShopSystem.instance.InitLocalAndCloudData(MsJson.Deserialize(Profile.instance.ShopData) as Dictionary<string, object>);
	}

	[Fact]
	public void ShopBuysAPlaneForGoldAndOneForJewels()
	{
		StartPastMission3();
		int goldPlane = FirstPlane(p => p.goldPrice > 0);
		int jewelPlane = FirstPlane(p => p.goldPrice <= 0 && p.jewelPrice > 0);
		SaveShopLineup(goldPlane, jewelPlane, 41, 42, 43, 44);
		Give(5000, 500);
		int gold = Gold, jewels = Jewels, planes = PlaneInventory.instance.planes.Count;

		TestGame.Send("Main", "ShopButton");
		Assert.Equal(GameState.Shop, StateBase.gameState);
		foreach (string slot in new[] { "GearSlot0", "GearSlot1" })
		{
			TestGame.Send(slot, "OnClick");
			TestGame.Send("_buyPopupGUI", "BuyButton");
			TestGame.Tap();
		}

		Assert.Equal(gold - PlaneManager.instance.GetPlaneInfo(goldPlane).goldPrice, Gold);
		Assert.Equal(jewels - PlaneManager.instance.GetPlaneInfo(jewelPlane).jewelPrice, Jewels);
		Assert.Equal(planes + 2, PlaneInventory.instance.planes.Count);
		Assert.Equal(new[] { true, true, false, false, false, false }, ShopSystem.instance.isBuyStates);
		Assert.Contains("\"ShopPlaneIsBuy\":[1,1,0,0,0,0]", Profile.instance.ShopData);
		Assert.Equal(string.Empty, ((Shop)StateBase.currentState)._gearSlotGUI[0]._price.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ShopWithTooLittleGoldOpensTheGoldExchangeAndTakesNothing()
	{
		StartPastMission3();
		SaveShopLineup(FirstPlane(p => p.goldPrice > 1000), 41, 42, 43, 44, 45);
		MoneySystem.instance.ConsumeMoney(MoneyKind.Gold, Gold);
		int planes = PlaneInventory.instance.planes.Count;
		TestGame.Send("Main", "ShopButton");

		TestGame.Send("GearSlot0", "OnClick");
		TestGame.Send("_buyPopupGUI", "BuyButton");
		Assert.Equal(TextLanguage.GetText("GoldErrorMessage"), YesNoMessage);
		AnswerRight();

		Assert.True(Exchange.gameObject.activeSelf);
		Assert.True(Exchange._exchangeGUI._goldListObj.activeSelf);
		Assert.False(Exchange._exchangeGUI._jewelListObj.activeSelf);
		Assert.Equal(planes, PlaneInventory.instance.planes.Count);
		Assert.False(ShopSystem.instance.isBuyStates[0]);
		TestGame.Send("_shopExchange", "Close");
		Assert.False(Exchange.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ShopRefreshCostsDoublingJewelsAndThenOffersTheJewelExchange()
	{
		StartPastMission3();
		Give(0, 300);
		TestGame.Send("Main", "ShopButton");

		TestGame.Send("Shop", "RefreshButton");
		Assert.Equal(string.Format(TextLanguage.GetText("RefreshMessage"), 100), YesNoMessage);
		AnswerRight();
		TestGame.Send("Shop", "RefreshButton");
		Assert.Equal(string.Format(TextLanguage.GetText("RefreshMessage"), 200), YesNoMessage);
		AnswerRight();

		Assert.Equal(0, Jewels);
		Assert.Equal(2, ShopSystem.instance.refreshCount);
		Assert.Contains("\"ShopRfrshCount\":2", Profile.instance.ShopData);
		TestGame.Send("Shop", "RefreshButton");
		AnswerRight();
		Assert.Equal(TextLanguage.GetText("JewelErrorMessage"), YesNoMessage);
		AnswerRight();
		Assert.True(Exchange._exchangeGUI._jewelListObj.activeSelf);
		Assert.Equal(2, ShopSystem.instance.refreshCount);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ShopLineupIsRedrawnOnlyAfterSixWholeHours()
	{
		StartPastMission3();
		int[] lineup = { 11, 21, 31, 41, 51, 61 };
		System.DateTime now = System.DateTime.Now;

		foreach ((double hours, bool redrawn) in new[] { (5.99, false), (6.0, true) })
		{
			SaveShopLineup(lineup);
			Profile.instance.SetShopData("ShopRfrshCount", 3);
			var data = MsJson.Deserialize(Profile.instance.ShopData) as Dictionary<string, object>;
			((Dictionary<string, object>)data["Shop"])["ShopLastRfrsTime"] = now.AddHours(-hours).ToString("yyyy-MM-dd HH:mm:ss");
			ShopSystem.instance.InitLocalAndCloudData(data);

			Assert.Equal(redrawn ? 0 : 3, ShopSystem.instance.refreshCount);
			Assert.Equal(!redrawn, ShopSystem.instance.planeInfos.Select(p => p.planeKind).SequenceEqual(lineup));
		}
		// A redraw starts the current six-hour period.
		Assert.Equal(now.Hour / 6 * 6, ShopSystem.instance.lastRefreshTime.Hour);
		Assert.Equal(0, ShopSystem.instance.lastRefreshTime.Minute);
	}

	[Fact]
	public void ShopExtraSlotsOpenForGoldFromLevel35()
	{
		StartPastMission3();
		Give(1000, 0);
		int gold = Gold;
		TestGame.Send("Main", "ShopButton");

		TestGame.Send("Shop", "LockOffButton");
		Assert.Equal(string.Format(TextLanguage.GetText("MsgPlayerLevelShort"), 35), YesNoMessage);
		TestGame.Send("_yesNoPopup", "IdentifyButton");
		Assert.True(ShopSystem.instance.isLock);

		RaiseLevel(35);
		TestGame.Send("Shop", "LockOffButton");
		AnswerRight();
		Assert.False(ShopSystem.instance.isLock);
		Assert.Equal(gold - 500, Gold);
		Assert.Equal(ShopSystem.instance.planeInfos[5], ((Shop)StateBase.currentState)._gearSlotGUI[5]._planeInfo);
		Assert.Empty(EngineHost.Exceptions);
	}

	static void RaiseLevel(int level)
	{
		while (PlayerLevelExpData.instance.level < level)
			PlayerLevelExpData.instance.AddExp(100);
	}
}
