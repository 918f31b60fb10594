/*
 * Drives the game as a player would, from a guest who has won mission 3 and is back on Main, by
 * sending button messages and answering yes/no popups. Each test then checks the gold and jewel
 * purses, the plane inventory, item counts and the profile's saved JSON. The helpers read the
 * purses through MoneySystem, set an exact jewel balance, open the exchange or the ready screen,
 * and pick plane ids by price. The timing tests rewrite the saved refresh timestamp and reload
 * through InitLocalAndCloudData, so the six- and eight-hour limits are tested without waiting.
 */
using System.Collections.Generic;
using System.Linq;
using Brasavel;
using DuelX;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>The plane shop, the exchange, items before a mission, the offers after one, the gamble.</summary>
public class ShopTests
{
	/// <summary>
	/// Reads the purse again on each access, so a value copied into a local before an action is the
	/// baseline for the later difference.
	/// </summary>
	static int Gold { get { return MoneySystem.instance.GetMoney(MoneyKind.Gold); } }
	static int Jewels { get { return MoneySystem.instance.GetMoney(MoneyKind.Jewel); } }

	/// <summary>
	/// Adds to what the player already has rather than setting it, which is why tests compare
	/// against values captured afterwards.
	/// </summary>
	static void Give(int gold, int jewels)
	{
		MoneySystem.instance.AddMoney(MoneyKind.Gold, gold);
		MoneySystem.instance.AddMoney(MoneyKind.Jewel, jewels);
	}

	/// <summary>The daily bonus may have given jewels already; some cases need an exact purse.</summary>
	static void SetJewels(int jewels)
	{
		// Consumes exactly the current balance first, so SetJewels(300) leaves 300 however many
		// jewels the start-up gave.
		MoneySystem.instance.ConsumeMoney(MoneyKind.Jewel, Jewels);
		MoneySystem.instance.AddMoney(MoneyKind.Jewel, jewels);
	}

	/// <summary>
	/// The popup's message label; tests compare it with localized texts to tell which question is
	/// open.
	/// </summary>
	static string YesNoMessage { get { return MessageBox.instance._yesNoPopup._message.text; } }

	/// <summary>The yes/no popup's right-hand button: OK, or the offer to get more money.</summary>
	static void AnswerRight()
	{
		// The message sent is "NoButton", yet in these flows it confirms a purchase or accepts the
		// offer to get more money.
		TestGame.Send("_yesNoPopup", "NoButton");
	}

	static ShopExchangeGUI Exchange { get { return StateMainGUI.instance._shopExchange; } }

	static int FirstPlane(System.Func<PlaneInfo, bool> match)
	{
		// Tries ids 1 to 110 in order and returns the first that matches; if none matches, First
		// throws and the test fails.
		return Enumerable.Range(1, 110).First(id => match(PlaneManager.instance.GetPlaneInfo(id)));
	}

	[Fact]
	public void ShopBuysAPlaneForGoldAndOneForJewels()
	{
		TestGame.StartPastMission3();
		// The jewel plane must have no gold price, so it can be bought only with jewels.
		int goldPlane = FirstPlane(p => p.goldPrice > 0);
		int jewelPlane = FirstPlane(p => p.goldPrice <= 0 && p.jewelPrice > 0);
		// Slots 0 and 1 get the two chosen planes, and ids 41 to 44 fill the other four of the six
		// slots.
		TestGame.SaveShopLineup(goldPlane, jewelPlane, 41, 42, 43, 44);
		Give(5000, 500);
		int gold = Gold, jewels = Jewels, planes = PlaneInventory.instance.planes.Count;

		TestGame.Send("Main", "ShopButton");
		Assert.Equal(GameState.Shop, StateBase.gameState);
		// For each slot, the click opens the buy popup, BuyButton buys, and the tap dismisses the
		// result.
		foreach (string slot in new[] { "GearSlot0", "GearSlot1" })
		{
			TestGame.Send(slot, "OnClick");
			TestGame.Send("_buyPopupGUI", "BuyButton");
			TestGame.Tap();
		}

		// Each plane costs only its own currency: gold falls by the gold plane's price alone, and
		// jewels by the jewel plane's price alone.
		Assert.Equal(gold - PlaneManager.instance.GetPlaneInfo(goldPlane).goldPrice, Gold);
		Assert.Equal(jewels - PlaneManager.instance.GetPlaneInfo(jewelPlane).jewelPrice, Jewels);
		Assert.Equal(planes + 2, PlaneInventory.instance.planes.Count);
		// Bought flags follow slot order, and the saved ShopData repeats them as 1 and 0.
		Assert.Equal(new[] { true, true, false, false, false, false }, ShopSystem.instance.isBuyStates);
		Assert.Contains("\"ShopPlaneIsBuy\":[1,1,0,0,0,0]", Profile.instance.ShopData);
		// A bought slot shows no price.
		Assert.Equal(string.Empty, ((Shop)StateBase.currentState)._gearSlotGUI[0]._price.text);
	}

	[Fact]
	public void ShopWithTooLittleGoldOpensTheGoldExchangeAndTakesNothing()
	{
		TestGame.StartPastMission3();
		TestGame.SaveShopLineup(FirstPlane(p => p.goldPrice > 1000), 41, 42, 43, 44, 45);
		MoneySystem.instance.ConsumeMoney(MoneyKind.Gold, Gold);
		int planes = PlaneInventory.instance.planes.Count;
		TestGame.Send("Main", "ShopButton");

		TestGame.Send("GearSlot0", "OnClick");
		TestGame.Send("_buyPopupGUI", "BuyButton");
		Assert.Equal(TextLanguage.GetText("GoldErrorMessage"), YesNoMessage);
		AnswerRight();

		// Accepting the gold error opens the exchange on its gold list only, and nothing is
		// bought.
		Assert.True(Exchange.gameObject.activeSelf);
		Assert.True(Exchange._exchangeGUI._goldListObj.activeSelf);
		Assert.False(Exchange._exchangeGUI._jewelListObj.activeSelf);
		Assert.Equal(planes, PlaneInventory.instance.planes.Count);
		Assert.False(ShopSystem.instance.isBuyStates[0]);
		TestGame.Send("_shopExchange", "Close");
		Assert.False(Exchange.gameObject.activeSelf);
	}

	[Fact]
	public void ShopRefreshCostsDoublingJewelsAndThenOffersTheJewelExchange()
	{
		TestGame.StartPastMission3();
		// 300 jewels pays exactly for the first refresh at 100 and the second at 200, leaving 0.
		SetJewels(300);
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
		// The third refresh is confirmed with no jewels left, so the jewel error appears instead;
		// the count stays at 2, showing that a refused refresh is not counted.
		TestGame.Send("Shop", "RefreshButton");
		AnswerRight();
		Assert.Equal(TextLanguage.GetText("JewelErrorMessage"), YesNoMessage);
		AnswerRight();
		Assert.True(Exchange._exchangeGUI._jewelListObj.activeSelf);
		Assert.Equal(2, ShopSystem.instance.refreshCount);
	}

	[Fact]
	public void ShopLineupIsRedrawnOnlyAfterSixWholeHours()
	{
		TestGame.StartPastMission3();
		int[] lineup = { 11, 21, 31, 41, 51, 61 };
		System.DateTime now = System.DateTime.Now;

		// 5.99 hours, just under the limit, keeps the lineup; exactly 6.0 redraws it.
		foreach ((double hours, bool redrawn) in new[] { (5.99, false), (6.0, true) })
		{
			// Each pass saves the lineup and a count of 3 again, so the second pass does not start
			// from the first pass's result.
			TestGame.SaveShopLineup(lineup);
			Profile.instance.SetShopData("ShopRfrshCount", 3);
			var data = MsJson.Deserialize(Profile.instance.ShopData) as Dictionary<string, object>;
			((Dictionary<string, object>)data["Shop"])["ShopLastRfrsTime"] = now.AddHours(-hours).ToString("yyyy-MM-dd HH:mm:ss");
			// Loading decides from the rewritten timestamp whether to redraw, which resets the
			// count to 0.
			ShopSystem.instance.InitLocalAndCloudData(data);

			Assert.Equal(redrawn ? 0 : 3, ShopSystem.instance.refreshCount);
			Assert.Equal(!redrawn, ShopSystem.instance.planeInfos.Select(p => p.planeKind).SequenceEqual(lineup));
		}
		// A redraw starts the current six-hour period.
		Assert.Equal(now.Hour / 6 * 6, ShopSystem.instance.lastRefreshTime.Hour);
		// For example, at 14:25 the hour is 14 / 6 * 6 = 12, so lastRefreshTime is 12:00.
		Assert.Equal(0, ShopSystem.instance.lastRefreshTime.Minute);
	}

	[Fact]
	public void ShopExtraSlotsOpenForGoldFromLevel35()
	{
		TestGame.StartPastMission3();
		Give(1000, 0);
		int gold = Gold;
		TestGame.Send("Main", "ShopButton");

		// Below level 35, the level message names 35, IdentifyButton only dismisses it, and the
		// lock stays.
		TestGame.Send("Shop", "LockOffButton");
		Assert.Equal(string.Format(TextLanguage.GetText("MsgPlayerLevelShort"), 35), YesNoMessage);
		TestGame.Send("_yesNoPopup", "IdentifyButton");
		Assert.True(ShopSystem.instance.isLock);

		TestGame.RaiseLevelTo(35);
		TestGame.Send("Shop", "LockOffButton");
		// At level 35 the confirmation takes 500 gold, and slot 5, the sixth, now shows
		// planeInfos[5].
		AnswerRight();
		Assert.False(ShopSystem.instance.isLock);
		Assert.Equal(gold - 500, Gold);
		Assert.Equal(ShopSystem.instance.planeInfos[5], ((Shop)StateBase.currentState)._gearSlotGUI[5]._planeInfo);
	}

	/// <summary>From the gamble's "not enough jewels" popup, as a player without jewels gets there.</summary>
	static void OpenJewelExchangeFromGamble()
	{
		// Assumes a player who can't afford the gear draw: the first AnswerRight confirms the
		// draw, and the second accepts the jewel error's offer.
		TestGame.Send("Main", "GambleButton");
		TestGame.Send("GearBuy0", "OnClick");
		AnswerRight();
		Assert.Equal(TextLanguage.GetText("JewelErrorMessage"), YesNoMessage);
		AnswerRight();
	}

	static string RowText(GameObject list, string row, string label)
	{
		// Finds the label under the list by the path "row/label", for example "Gold_list1/Amount".
		return list.transform.FindChild(row + "/" + label).GetComponent<UILabel>().text;
	}

	[Fact]
	public void ExchangeTurnsJewelsIntoGoldAndFuelButBillingAddsNoJewels()
	{
		TestGame.StartPastMission3();
		OpenJewelExchangeFromGamble();
		Assert.True(Exchange._exchangeGUI._jewelListObj.activeSelf);
		// Jewels are set to 0 only after the exchange is open.
		SetJewels(0);

		// Row 2 of the jewel list is a paid purchase; without a success armed on GoogleIAB
		// beforehand, one second later it has failed with BuyFi and added no jewels.
		TestGame.Send("_exchangeGUI", "Buy", "2");
		AnswerRight();
		EngineHost.Run(1);
		Assert.Equal(0, Jewels);
		Assert.Equal(TextLanguage.GetText("BuyFi"), MessageBox.instance._messageLabel.text);
		TestGame.Tap();

		// 60 jewels pay for gold row 1 and fuel row 4 together, leaving 0. Those rows give 1000
		// gold and 10 fuel.
		Give(0, 60);
		int gold = Gold, fuel = FuelSystem.instance.fuelCount;
		TestGame.Send("_shopExchange", "GoldButton");
		TestGame.Send("_exchangeGUI", "Buy", "1");
		AnswerRight();
		TestGame.Tap();
		TestGame.Send("_shopExchange", "FuelButton");
		TestGame.Send("_exchangeGUI", "Buy", "4");
		AnswerRight();
		TestGame.Tap();

		Assert.Equal(gold + 1000, Gold);
		Assert.Equal(fuel + 10, FuelSystem.instance.fuelCount);
		Assert.Equal(0, Jewels);
		Assert.Equal("0", StateMainGUI.instance._jewelLabel.text);
		TestGame.Send("_shopExchange", "Close");
		Assert.False(Exchange.gameObject.activeSelf);
		// Closing returns to Gamble, where the exchange was opened.
		Assert.Equal(GameState.Gamble, StateBase.gameState);
	}

	[Fact]
	public void ExchangeRatesFollowTheAssembleCostAndTheFuelTutorial()
	{
		TestGame.StartPastMission3();
		OpenJewelExchangeFromGamble();
		ExchangeGUI exchange = Exchange._exchangeGUI;

		// Gold at the assemble cost's 1000 gold for 10 jewels.
		Assert.Equal(Content.AssembleCostGold / Content.AssembleCostJewel, int.Parse(RowText(exchange._goldListObj, "Gold_list1", "Amount")) / int.Parse(RowText(exchange._goldListObj, "Gold_list1", "Price")));
		// Tutorial 122 buys the fourth fuel row as 10 fuel.
		Assert.Equal("10", RowText(exchange._fuelListObj, "Energy_list4", "Amount"));
		// The jewel packs give 20, 50, 160 and 400; row 3's 160 is what
		// APaidJewelPurchaseAddsItsPack expects.
		Assert.Equal(new[] { "20", "50", "160", "400" }, Enumerable.Range(1, 4).Select(n => RowText(exchange._jewelListObj, "Jewel_list" + n, "Amount")));
	}

	[Fact]
	public void ExchangeWithTooFewJewelsTakesNothingAndOffersJewels()
	{
		TestGame.StartPastMission3();
		OpenJewelExchangeFromGamble();
		// 4 jewels can't pay for fuel row 1, so the jewel error comes up and neither jewels nor
		// fuel change.
		SetJewels(4);
		int fuel = FuelSystem.instance.fuelCount;

		TestGame.Send("_shopExchange", "FuelButton");
		TestGame.Send("_exchangeGUI", "Buy", "1");
		AnswerRight();
		Assert.Equal(TextLanguage.GetText("JewelErrorMessage"), YesNoMessage);
		AnswerRight();

		Assert.Equal(4, Jewels);
		Assert.Equal(fuel, FuelSystem.instance.fuelCount);
		Assert.True(Exchange._exchangeGUI._jewelListObj.activeSelf);
	}

	[Fact]
	public void APaidJewelPurchaseAddsItsPack()
	{
		TestGame.StartPastMission3();
		OpenJewelExchangeFromGamble();
		SetJewels(0);

		// Arms the next billing call to succeed, so row 3 ends in BuyScs with its 160 jewels after
		// one second.
		GoogleIAB.SetNextPurchaseSucceeds();
		TestGame.Send("_exchangeGUI", "Buy", "3");
		AnswerRight();
		EngineHost.Run(1);
		Assert.Equal(160, Jewels);
		Assert.Equal(TextLanguage.GetText("BuyScs"), MessageBox.instance._messageLabel.text);
	}

	/// <summary>Main, the map's next button, then the ready screen with its item buttons.</summary>
	static void OpenPlayReady()
	{
		// Each Run(1) lets the scene change finish before the next button is looked up.
		TestGame.Send("Main", "PlayButton");
		EngineHost.Run(1);
		TestGame.Send("ScenarioMap", "NextButton");
		EngineHost.Run(1);
		Assert.Equal(GameState.PlayReady, StateBase.gameState);
	}

	[Fact]
	public void ItemsAreBoughtForGoldBeforeAMission()
	{
		TestGame.StartPastMission3();
		OpenPlayReady();
		Give(500, 0);
		int gold = Gold;

		// The first click opens the item's info popup; each BuyItem then needs its confirmation.
		TestGame.Send("Exp100", "OnClick");
		Assert.Equal(TextLanguage.GetText("Exp100"), Object.FindObjectOfType<ItemInfoPopupGUI>()._itemName.text);
		TestGame.Send("_itemInfoPopup", "BuyItem");
		AnswerRight();
		TestGame.Send("_itemInfoPopup", "BuyItem");
		AnswerRight();

		Assert.Equal(2, ItemManager.instance.GetItemCount(NewItemKind.Exp100));
		// Two purchases at 100 gold each; the profile's ItemList saves the count.
		Assert.Equal(gold - 2 * 100, Gold);
		Assert.Contains("\"Exp100\":2", Profile.instance.ItemList);
		TestGame.Send("_itemInfoPopup", "Close");
		// With the item owned, the same click leaves it in selectItems for the mission.
		TestGame.Send("Exp100", "OnClick");
		Assert.Equal(new[] { NewItemKind.Exp100 }, ItemManager.instance.selectItems);
	}

	[Fact]
	public void ItemWithTooLittleGoldOpensTheGoldExchange()
	{
		TestGame.StartPastMission3();
		OpenPlayReady();
		// Gold is set to exactly 199, one below the 200 shown on Exp200's popup.
		MoneySystem.instance.ConsumeMoney(MoneyKind.Gold, Gold);
		MoneySystem.instance.AddMoney(MoneyKind.Gold, 199);

		TestGame.Send("Exp200", "OnClick");
		Assert.Equal("200", Object.FindObjectOfType<ItemInfoPopupGUI>()._goldPrice.text);
		TestGame.Send("_itemInfoPopup", "BuyItem");
		Assert.Equal(TextLanguage.GetText("GoldErrorMessage"), YesNoMessage);
		AnswerRight();

		Assert.True(Exchange._exchangeGUI._goldListObj.activeSelf);
		Assert.Equal(0, ItemManager.instance.GetItemCount(NewItemKind.Exp200));
		Assert.Equal(199, Gold);
		TestGame.Send("_shopExchange", "Close");
		// Closing the exchange returns to the ready screen.
		Assert.Equal(GameState.PlayReady, StateBase.gameState);
	}

	static void SpendFuel(int count)
	{
		// Adds as many plays as it then consumes one at a time, so each consume adds to
		// totalConsumeFuel.
		FuelSystem.instance.AddPlayCount(count);
		for (int i = 0; i < count; i++)
			FuelSystem.instance.ConsumePlayCount(1);
	}

	[Fact]
	public void AfterTenFuelSpentAndMission18AWonMissionRewardsABOrSPlane()
	{
		// Mission 3 spent one fuel, and each won mission spends one: mission 2 makes ten, before 18 is won.
		TestGame.StartPastMission3();
		// 1 from mission 3 plus 8 makes 9, and winning mission 2 makes 10, but mission 2 gives no
		// plane.
		SpendFuel(8);
		int planes = PlaneInventory.instance.planes.Count;
		TestGame.WinMission("2");
		Assert.Equal(planes, PlaneInventory.instance.planes.Count);
		var before = PlaneInventory.instance.planes.Keys.ToList();

		// Mission 18 makes twenty.
		SpendFuel(9);
		TestGame.WinMission("18");

		// Exactly one plane key must be new after mission 18.
		PlaneInfo reward = PlaneInventory.instance.planes.Where(p => !before.Contains(p.Key)).Single().Value;
		Assert.Contains(reward.gearClass, new[] { GearClass.B, GearClass.S });
		Assert.True(RewardGearGUI.instance._guiObj.activeSelf);
		// The reward resets the spent-fuel total to 0.
		Assert.Equal(0, FuelSystem.instance.totalConsumeFuel);
		TestGame.Send("RewardGearGUI", "Close");
		Assert.False(RewardGearGUI.instance._guiObj.activeSelf);
	}

	[Fact]
	public void NoRewardPlaneBeforeTenFuelAreSpentOrOnMission3()
	{
		// Mission 3 spent one fuel, and each won mission spends one.
		TestGame.StartPastMission3();
		// Mission 18 brings the total to 2, SpendFuel(7) to 9 and mission 3 to 10, yet mission 3
		// gives no plane and the total is not reset.
		int planes = PlaneInventory.instance.planes.Count;
		TestGame.WinMission("18");
		SpendFuel(7);
		TestGame.WinMission("3");

		Assert.Equal(planes, PlaneInventory.instance.planes.Count);
		Assert.Equal(10, FuelSystem.instance.totalConsumeFuel);
		Assert.False(RewardGearGUI.instance._guiObj.activeSelf);
	}

	[Fact]
	public void HomeShoppingOffersAPlaneAt70PercentFromLevel20()
	{
		TestGame.StartPastMission3();
		// Six wins below level 20 never show the offer.
		for (int i = 0; i < 6; i++)
			TestGame.WinMission("2");
		Assert.False(HomeShopingGUI.Instance._guiObj.activeSelf);

		TestGame.RaiseLevelTo(20);
		// Stops at the first win that shows the offer, giving up after 40.
		for (int i = 0; i < 40 && !HomeShopingGUI.Instance._guiObj.activeSelf; i++)
			TestGame.WinMission("2");
		Assert.True(HomeShopingGUI.Instance._guiObj.activeSelf);

		Give(20000, 500);
		int gold = Gold, jewels = Jewels, planes = PlaneInventory.instance.planes.Count;
		int price = int.Parse(HomeShopingGUI.Instance._price.text);
		TestGame.Send("HomeShopingGUI", "BuyButton");
		AnswerRight();

		// The label shows the full price, and gold and jewels together fall by 70% of it,
		// truncated: a price of 1000 costs 700.
		Assert.Equal((int)(price * 0.7f), (gold - Gold) + (jewels - Jewels));
		Assert.Equal(planes + 1, PlaneInventory.instance.planes.Count);
		Assert.False(HomeShopingGUI.Instance._guiObj.activeSelf);
		Assert.Equal(1, Profile.instance.GetRandomeShopOpenCount());
	}

	[Fact]
	public void GambleDrawsAPlaneForJewelsAndItemsForGold()
	{
		TestGame.StartPastMission3();
		// 40 jewels and 300 gold pay for exactly two gear draws and two item draws, ending both
		// purses at zero.
		Give(300, 40);
		int gold = Gold, jewels = Jewels, planes = PlaneInventory.instance.planes.Count;
		// Items are counted summed over every NewItemKind, because a draw may give any kind.
		int items = System.Enum.GetValues(typeof(NewItemKind)).Cast<NewItemKind>().Sum(k => ItemManager.instance.GetItemCount(k));
		TestGame.Send("Main", "GambleButton");
		Assert.Equal(GameState.Gamble, StateBase.gameState);
		GambleResultGUI result = ((Gamble)StateBase.currentState)._gambleResultGUI;

		for (int i = 0; i < 2; i++)
		{
			TestGame.Send("GearBuy0", "OnClick");
			AnswerRight();
			Assert.True(result._gearResult.activeSelf);
			Assert.False(string.IsNullOrEmpty(result._gearName.text));
			TestGame.Send("_gambleResultGUI", "IdentifyButton");
			TestGame.Send("ItemBuy0", "OnClick");
			AnswerRight();
			Assert.True(result._itemResult.activeSelf);
			TestGame.Send("_gambleResultGUI", "IdentifyButton");
		}

		Assert.Equal(jewels - 40, Jewels);
		Assert.Equal(gold - 300, Gold);
		Assert.Equal(planes + 2, PlaneInventory.instance.planes.Count);
		// At least one item per draw, hence >= rather than equality.
		Assert.True(System.Enum.GetValues(typeof(NewItemKind)).Cast<NewItemKind>().Sum(k => ItemManager.instance.GetItemCount(k)) >= items + 2);
		Assert.Contains("\"G1OpenState\":1", Profile.instance.GambleData);
		Assert.Contains("\"GearOpenCount\":2", Profile.instance.GambleData);
		Assert.False(result.gameObject.activeSelf);
	}

	[Fact]
	public void GambleRefreshDoublesAndTheLockOpensAtLevel35ForGold()
	{
		string dataPath = TestGame.StartPastMission3();
		// 3 jewels pay for refreshes costing 1 and then 2, ending at 0.
		SetJewels(3);
		Give(100, 0);
		int gold = Gold;
		TestGame.Send("Main", "GambleButton");
		Gamble gamble = (Gamble)StateBase.currentState;

		TestGame.Send("Gamble", "RefreshButton");
		AnswerRight();
		TestGame.Send("Gamble", "RefreshButton");
		Assert.Equal(string.Format(TextLanguage.GetText("RefreshMessage"), 2, 0), YesNoMessage);
		AnswerRight();
		Assert.Equal(0, Jewels);
		Assert.Equal(2, GambleSystem.instance.refreshCount);

		TestGame.Send("Gamble", "LockButton");
		Assert.Equal(string.Format(TextLanguage.GetText("MsgPlayerLevelShort"), 35), YesNoMessage);
		TestGame.Send("_yesNoPopup", "IdentifyButton");
		// The level message leaves the second gear container hidden.
		Assert.False(gamble._gambleGearContain[1].activeSelf);
		TestGame.RaiseLevelTo(35);
		TestGame.Send("Gamble", "LockButton");
		AnswerRight();

		Assert.False(GambleSystem.instance.isLock);
		// Unlocking at level 35 takes 50 gold and removes the "_openGold" object.
		Assert.Equal(gold - 50, Gold);
		Assert.True(gamble._gambleGearContain[1].activeSelf);
		Assert.Null(GameObject.Find("_openGold"));

		// The next session's lucky shop is open as it was left.
		TestGame.Restart(dataPath);
		// A restart on the same data folder shows the lock box gone and both second containers
		// open, so the unlock was saved.
		TestGame.Send("Main", "GambleButton");
		gamble = (Gamble)StateBase.currentState;
		Assert.False(gamble._lockBox.activeSelf);
		Assert.True(gamble._gambleGearContain[1].activeSelf && gamble._gambleItemContain[1].activeSelf);
	}

	[Fact]
	public void GambleResetsOnlyAfterEightWholeHours()
	{
		TestGame.StartPastMission3();
		System.DateTime now = System.DateTime.Now;

		// 7.99 hours keeps the refresh count and the opened gear slot, while exactly 8.0 resets
		// both.
		foreach ((double hours, bool reset) in new[] { (7.99, false), (8.0, true) })
		{
			var data = MsJson.Deserialize(Profile.instance.GambleData) as Dictionary<string, object>;
			var gamble = (Dictionary<string, object>)data["Gamble"];
			gamble["GambleLastRfrsTime"] = now.AddHours(-hours).ToString("yyyy-MM-dd HH:mm:ss");
			gamble["GambleRefreshCount"] = 2L;
			gamble["G1OpenState"] = 1L;
			GambleSystem.instance.InitLocalAndCloudData(data);

			Assert.Equal(reset ? 0 : 2, GambleSystem.instance.refreshCount);
			Assert.Equal(!reset, GambleSystem.instance.isGearOpen1);
		}
		// At 14:25 the hour is 14 / 8 * 8 = 8, so the reset marks 08:00.
		Assert.Equal(now.Hour / 8 * 8, GambleSystem.instance.lastRefreshTime.Hour);
	}

	[Fact]
	public void GambleGearClassesFollowTheirOdds()
	{
		TestGame.StartPastMission3();
		var counts = new Dictionary<GearClass, int>();
		// The random seed is fixed at start, so these 1000 draws are the same on every run.
		for (int i = 0; i < 1000; i++)
			GambleSystem.instance.OpenGearGamble(0, plane => counts[plane.gearClass] = counts.GetValueOrDefault(plane.gearClass) + 1);

		// B 50%, S 38%, G 10%, P 2%, each bound four spreads away over 1000 draws.
		Assert.InRange(counts[GearClass.B], 430, 570);
		// S expects 380, with a spread of about 15.3 (the square root of 1000 × 0.38 × 0.62), so
		// four spreads gives about 319 to 441; G expects 100 with a spread of about 9.5, so 62 to
		// 138.
		Assert.InRange(counts[GearClass.S], 320, 440);
		Assert.InRange(counts[GearClass.G], 62, 138);
		Assert.InRange(counts[GearClass.P], 3, 40);
	}
}
