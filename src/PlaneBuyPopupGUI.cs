/*
 * Popup for buying one gear from a shop slot. SetGUI registers it with PopupManager, fills the
 * name, price, owned count and stat labels, and requests the gear model into _gearSlot. BuyButton
 * first lets ShopSystem reset the day's listing, then ShopSystemInitToBuy checks that the slot can
 * still be bought and that funds are sufficient. It then sends the buy request, or shows a popup
 * offering a currency exchange. BuyFinish hides the popup, and the success message then calls
 * FinalClose to pop it and run the optional close callback. Close does the same pop and callback,
 * and also destroys the model.
 */
using UnityEngine;

public class PlaneBuyPopupGUI : MonoBehaviour, IPopup 
{
	public Transform 		_gearSlot;

	public UISprite			_gearTypeIcon;

	public UILabel			_gearType;
	public UILabel			_codeName;
	public UILabel			_gearName;
	public UILabel			_count;

	public UISprite			_moneyIcon;
	public UILabel			_price;

	public UILabel			_haveText;
	public UILabel			_buyGearText;

	PlaneInfo				_planeInfo;

	/// <summary>
	/// Optional callback run by Close and FinalClose; SetGUI replaces it only when a new one is
	/// given, so a null argument keeps the previous callback.
	/// </summary>
	EventCall				closeGUI;

	[Header("Gear Info")]
	public UISprite 		_classSprite;

	public UILabel 			_hp;
	public UILabel 			_sp;
	public UILabel 			_missileFullCount;
	public UILabel 			_expBonus;
	public UILabel 			_importBonus;
	public UILabel 			_skillCoolTime;
	public UILabel 			_workmanshipBonus;
	public UILabel 			_missileMinimumCount;

	public SkillSlotInfoGUI	_skillSlotGUI;

	public UILabel			_hpText;
	public UILabel			_spText;
	public UILabel			_missileFullCountText;
	public UILabel			_expBonusText;
	public UILabel			_importBonusText;
	public UILabel			_skillCoolTimeText;
	public UILabel			_workmanshipBonusText;
	public UILabel			_missileMinimumCountText;

	/// <summary>
	/// Index into ShopSystem.isBuyStates for the slot this popup sells.
	/// </summary>
	int _shopSlotIndex = 0;

	public IPopup getInstance()
	{
		return this;
	}

	void Start()
	{
		_buyGearText.text = TextLanguage.GetText("GearBuy");
	}

	public void SetGUI(PlaneInfo planeInfo, int slotIndex, EventCall closeBuyPopCallback = null)
	{
		// Each SetGUI pushes once and each Close or FinalClose pops once, so the calls must pair.
		PopupManager.getInstance.Push(this);

		_shopSlotIndex = slotIndex;

		gameObject.SetActive(true);

		_planeInfo = planeInfo;

		_haveText.text = TextLanguage.GetText("Own");
		_gearTypeIcon.spriteName = Calculator.GetGearTypeIconName(planeInfo);
		_gearType.text = TextLanguage.GetText(planeInfo.planeType.ToString());
		_codeName.text = Calculator.GetCodeName(planeInfo);
		_gearName.text = TextLanguage.GetText(Calculator.TemplateIDToPrefabName(planeInfo.planeKind));
		_count.text = PlaneInventory.instance.GetPlaneKindCount(planeInfo.planeKind).ToString();
		// Any positive gold price makes gold the currency; otherwise the jewel price is shown.
		// ShopSystemInitToBuy and CallbackAddMoney use the same rule.
		if(planeInfo.goldPrice > 0)
		{
			_moneyIcon.spriteName = "money";
			_price.text = planeInfo.goldPrice.ToString();
		}

		else
		{
			_moneyIcon.spriteName = "gem";
			_price.text = planeInfo.jewelPrice.ToString();
		}

		PlaneManager.instance.PlaneKindToPrefabInstance(planeInfo.planeKind, new EventGameObjectResult(SetModel));

		_hpText.text = TextLanguage.GetText("HP");
		_spText.text = TextLanguage.GetText("SP");
		_missileFullCountText.text = TextLanguage.GetText("MissileFullCount");
		_expBonusText.text = TextLanguage.GetText("ExpBonus");
		_importBonusText.text = TextLanguage.GetText("ImportBonus");
		_skillCoolTimeText.text = TextLanguage.GetText("SkillCoolTime");
		_workmanshipBonusText.text = TextLanguage.GetText("WorkmanshipBonus");
		_missileMinimumCountText.text = TextLanguage.GetText("MissileMinimum");

		_classSprite.spriteName = "Class_"+_planeInfo.gearClass.ToString();
		_hp.text = planeInfo.totalHp.ToString();
		_sp.text = planeInfo.totalSp.ToString();
		_missileFullCount.text = planeInfo.totalMissileFullCount.ToString();
		_expBonus.text = planeInfo.totalExpBonus.ToString();
		_importBonus.text = planeInfo.totalImportBonus.ToString();
		_skillCoolTime.text = planeInfo.totalSkillCoolTimeBonus.ToString();
		_workmanshipBonus.text = planeInfo.totalWorkmanshipBonus.ToString();
		_missileMinimumCount.text = planeInfo.totalMissileMinimum.ToString();

		_skillSlotGUI.SetSkillSlot(planeInfo);

		if(closeBuyPopCallback != null)
			closeGUI = closeBuyPopCallback;
	}

	void SetModel(GameObject obj)
	{
		var tr = obj.transform;
		tr.parent = _gearSlot;
		// The model is parented to the slot and scaled to a fifth of its prefab scale.
		tr.localPosition = new Vector3(-5f, -5f, -50f);
		tr.localEulerAngles = new Vector3(20f, -140f, 0);
		tr.localScale *= 0.2f;
	}

	public void Close()
	{
		PopupManager.getInstance.Pop();
		if(closeGUI != null) closeGUI();
		// Assumes the model is the slot's first child.
		Destroy(_gearSlot.GetChild(0).gameObject);
		gameObject.SetActive(false);
	}

	public void FinalClose()
	{
		PopupManager.getInstance.Pop();
		if(closeGUI != null) closeGUI();
	}

	public void BuyButton()
	{
		ShopSystem.instance.CheckToResetTodayPlanes(ShopSystemInitToBuy);
	}

	void ShopSystemInitToBuy()
	{
		// Slots above index 4 are also refused while the shop is locked, e.g. slot 5 fails if
		// isLock is set, while slots 0 to 4 fail only when already bought.
		if(_shopSlotIndex > 4)
		{
			if(ShopSystem.instance.isLock || ShopSystem.instance.isBuyStates[_shopSlotIndex])
			{
				// The model is hidden while the message is shown and shown again when it is
				// dismissed.
				_gearSlot.GetChild(0).gameObject.SetActive(false);
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNotListError"), Color.white, delegate() {
					_gearSlot.GetChild(0).gameObject.SetActive(true);
				});
				return;
			}
		}

		else
		{
			if(ShopSystem.instance.isBuyStates[_shopSlotIndex])
			{
				_gearSlot.GetChild(0).gameObject.SetActive(false);
				MessageBox.instance.PlayMessageBox(TextLanguage.GetText("MsgNotListError"), Color.white, delegate() {
					_gearSlot.GetChild(0).gameObject.SetActive(true);
				});
				return;
			}
		}

		var moneyKind = _planeInfo.goldPrice > 0 ? MoneyKind.Gold : MoneyKind.Jewel;

		// Funds must be at least the price, so an equal amount still buys.
		if(moneyKind == MoneyKind.Gold && _planeInfo.goldPrice <= MoneySystem.instance.GetMoney(moneyKind))
		{
			ShopSystem.instance.BuyRequest(_planeInfo, moneyKind, new EventCall(BuyFinish));
		}
		else if(moneyKind == MoneyKind.Jewel && _planeInfo.jewelPrice <= MoneySystem.instance.GetMoney(moneyKind))
		{
			ShopSystem.instance.BuyRequest(_planeInfo, moneyKind, new EventCall(BuyFinish));
		}
		
		else
		{
			// The gear slot stays hidden until CallbackYes runs, or until the exchange screen
			// calls back, and both paths use ShowGearSlot.
			_gearSlot.gameObject.SetActive(false);
			MessageBox.instance.YesNoPopup(
				moneyKind == MoneyKind.Gold ? TextLanguage.GetText("GoldErrorMessage") : TextLanguage.GetText("JewelErrorMessage"),
				TextLanguage.GetText("Identify"),
				moneyKind == MoneyKind.Gold ? TextLanguage.GetText("AddGold") : TextLanguage.GetText("AddJewel"),
				CallbackYes,
				CallbackAddMoney,
				NGUIText.Alignment.Left,
				25,
				"icon_exclamation");
		}
	}

	void BuyFinish()
	{
		// BuyFinish destroys the model and hides the popup itself, so the message's callback is
		// FinalClose, which only pops the popup and runs the close callback.
		MessageBox.instance.PlayMessageBox(TextLanguage.GetText("BuyScs"), Color.white, FinalClose, 0f);
		Destroy(_gearSlot.GetChild(0).gameObject);
		gameObject.SetActive(false);
	}

	void CallbackYes()
	{
		ShowGearSlot();
	}

	void CallbackAddMoney()
	{
		if(_planeInfo.goldPrice > 0)
		{
			StateMainGUI.instance._shopExchange.ShowExchangeGUI(ExchangeUnitKind.Gold, ShowGearSlot);
		}
		
		else
		{
			StateMainGUI.instance._shopExchange.ShowExchangeGUI(ExchangeUnitKind.Jewel, ShowGearSlot);
		}
	}

	void ShowGearSlot()
	{
		_gearSlot.gameObject.SetActive(true);
	}
}
