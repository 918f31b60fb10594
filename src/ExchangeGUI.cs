// The game's own exchange panel (missing from the sources): the offer lists of the exchange popup and the purchases behind them.
using UnityEngine;
using Prime31;

/// <summary>
/// One list per unit, four offers each, in rows named Jewel_listN, Gold_listN and Energy_listN
/// (N = 1..4) with a BuyButton. Jewels are bought for real money through InAppPurchaseSystem;
/// gold and fuel are bought with jewels. Every purchase is confirmed first.
/// </summary>
public class ExchangeGUI : MonoBehaviour
{
	public GameObject _jewelListObj;
	public GameObject _goldListObj;
	public GameObject _fuelListObj;

	/// <summary>The jewel packs of InAppPurchaseSystem's store products.</summary>
	static readonly int[] JewelPacks = { 20, 50, 160, 400 };

	// Gold and fuel for jewels, {amount, jewels}. Gold goes at the one price the code gives in both
	// units, assembling for 1000 gold or 10 jewels (Content.AssembleCost*). Fuel has no price in the
	// code: 5 jewels a fuel sits in what the daily rewards weigh one fuel against (5 or 10 jewels).
	// Tutorial 122 buys the fourth fuel row as 10 fuel.
	static readonly int[,] GoldOffers = { { 1000, 10 }, { 3000, 30 }, { 5000, 50 }, { 10000, 100 } };
	static readonly int[,] FuelOffers = { { 1, 5 }, { 3, 15 }, { 5, 25 }, { 10, 50 } };

	private ExchangeUnitKind _unitKind;
	private int _jewelPack;

	/// <summary>Shows the list of the unit, with the current amounts and prices.</summary>
	public void ShowList(ExchangeUnitKind unitKind)
	{
		_unitKind = unitKind;
		_jewelListObj.SetActive(unitKind == ExchangeUnitKind.Jewel);
		_goldListObj.SetActive(unitKind == ExchangeUnitKind.Gold);
		_fuelListObj.SetActive(unitKind == ExchangeUnitKind.Fuel);

		for (int i = 0; i < JewelPacks.Length; ++i)
		{
			SetRow(_jewelListObj, "Jewel_list", i, JewelPacks[i].ToString(), InAppPurchaseSystem.instance.GetPrice(JewelPacks[i]));
			SetRow(_goldListObj, "Gold_list", i, GoldOffers[i, 0].ToString(), GoldOffers[i, 1].ToString());
			SetRow(_fuelListObj, "Energy_list", i, FuelOffers[i, 0].ToString(), FuelOffers[i, 1].ToString());
		}
	}

	static void SetRow(GameObject list, string rowName, int index, string amount, string price)
	{
		Transform row = list.transform.FindChild(rowName + (index + 1));
		row.FindChild("Amount").GetComponent<UILabel>().text = amount;
		row.FindChild("Price").GetComponent<UILabel>().text = price;
	}

	/// <summary>A row's BuyButton; the row's name ends in its number.</summary>
	public void BuyButton(GameObject row)
	{
		Buy(row.name[row.name.Length - 1] - '0');
	}

	/// <summary>Buys offer number (1..4) of the list on show, after the player confirms it.</summary>
	public void Buy(int number)
	{
		int index = number - 1;
		if (index < 0 || index >= JewelPacks.Length)
		{
			return;
		}
		SoundManager.instance.PlayButtonSound();

		ExchangeUnitKind unitKind = _unitKind;
		MessageBox.instance.YesNoPopup(TextLanguage.GetText("YouBuyThis"), TextLanguage.GetText("Cancel"), TextLanguage.GetText("Identify"), null, () => {
			if (unitKind == ExchangeUnitKind.Jewel)
			{
				BuyJewel(JewelPacks[index]);
			}
			else if (unitKind == ExchangeUnitKind.Gold)
			{
				Exchange(unitKind, GoldOffers[index, 0], GoldOffers[index, 1]);
			}
			else
			{
				Exchange(unitKind, FuelOffers[index, 0], FuelOffers[index, 1]);
			}
		}, NGUIText.Alignment.Left, 25, "icon_exclamation");
	}

	void Exchange(ExchangeUnitKind unitKind, int amount, int jewelPrice)
	{
		MoneySystem money = MoneySystem.instance;
		if (money.GetMoney(MoneyKind.Jewel) < jewelPrice)
		{
			MessageBox.instance.YesNoPopup(TextLanguage.GetText("JewelErrorMessage"), TextLanguage.GetText("Identify"), TextLanguage.GetText("AddJewel"), null, () => {
				ShowList(ExchangeUnitKind.Jewel);
			}, NGUIText.Alignment.Left, 25, "icon_exclamation");
			return;
		}

		money.ConsumeMoney(MoneyKind.Jewel, jewelPrice);
		if (unitKind == ExchangeUnitKind.Gold)
		{
			money.AddMoney(MoneyKind.Gold, amount);
		}
		else
		{
			FuelSystem.instance.AddPlayCount(amount);
		}
		MessageBox.instance.PlayMessageBox(TextLanguage.GetText("BuyScs"), Color.white, null, 0.0f, 40);
	}

	/// <summary>As SpecialPackageGUI buys its package: the jewels come when the store reports the purchase.</summary>
	void BuyJewel(int pack)
	{
		_jewelPack = pack;
		GoogleIABManager.purchaseSucceededEvent += InAppPurchaseFinish;
		GoogleIABManager.purchaseFailedEvent += InAppPurchaseFail;
		InAppPurchaseSystem.instance.PurchaseProduct(pack);
	}

	void InAppPurchaseFinish(GooglePurchase product)
	{
		GoogleIABManager.purchaseSucceededEvent -= InAppPurchaseFinish;
		GoogleIABManager.purchaseFailedEvent -= InAppPurchaseFail;

		MoneySystem.instance.AddMoney(MoneyKind.Jewel, _jewelPack);
		MessageBox.instance.PlayMessageBox(TextLanguage.GetText("BuyScs"), Color.white, null, 0.0f, 40);
	}

	void InAppPurchaseFail(string error, int response)
	{
		GoogleIABManager.purchaseSucceededEvent -= InAppPurchaseFinish;
		GoogleIABManager.purchaseFailedEvent -= InAppPurchaseFail;

		MessageBox.instance.PlayMessageBox(TextLanguage.GetText("BuyFi"), Color.white, null, 0.0f, 40);
	}
}
