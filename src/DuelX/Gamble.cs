/*
 * Runs the gamble shop popup, where the player pays jewels for a random plane or gold for random
 * items. There are two slots of each kind, and the second slot of each kind stays behind a lock
 * that costs gold to open. A buy request records the chosen slot in _containIndex and asks for
 * confirmation. GambleSystem then runs its refresh-time check and hands control to a continuation
 * that checks the balance, charges it, and starts the gamble; the Finish callbacks add the prize
 * to the inventory and show the result panel. Enter pushes the popup onto PopupManager, and
 * BackButton or Close pops it and returns to the Main state.
 */
using UnityEngine;
using System;
using Brasavel;

namespace DuelX
{
    public class Gamble : StateBase, IPopup
	{

		public UILabel _title;
		public UILabel _itemRefreshTime;
		public UILabel _refreshTime;
		public UILabel _refresh;

		/// <summary>
		/// SetLabel writes indexes 0 and 1 of these label arrays, so each must hold at least two
		/// entries.
		/// </summary>
		public UILabel[] _gambleGear;
		public UILabel[] _gambleGearPrice;
		public UILabel[] _gambleItem;
		public UILabel[] _gambleItemPrice;

		public UILabel _openGold;
		public UILabel _openGoldPrice;

		public UILabel[] _buy; // 0,1 - Gear, 2,3 - Item

		/// <summary>
		/// BuyGear and BuyItem compare these containers by reference to find the slot index; index
		/// 1 is the slot hidden while the lock is set.
		/// </summary>
		public GameObject[] _gambleGearContain;
		public GameObject[] _gambleItemContain;

		public GameObject _lockBox;
		public GambleResultGUI _gambleResultGUI;

		/// <summary>
		/// Holds the slot picked by the most recent BuyGear or BuyItem. The continuations read it
		/// only after confirmation and the refresh check, so it always reflects the latest pick.
		/// </summary>
		private int _containIndex;

		/// <summary>
		/// The gear price is charged in jewels, while the item price and the lock price are charged
		/// in gold; SetLabel also shows these values as the displayed prices.
		/// </summary>
		int _gearPrice = 20;
		int _itemPrice = 150;
		int _lockOpenPrice = 50;

		/// <summary>
		/// This base cost doubles once for each refresh already made (see RefreshButton).
		/// </summary>
		int _defaultRefreshPrice = 1;

		public IPopup getInstance()
		{
			return this;
		}

		/// <summary>
		/// Closing from the popup manager goes through BackButton, so it gets the same pop, button
		/// sound and state switch.
		/// </summary>
		public void Close()
		{
			BackButton();
		}

        void SetLabel()
        {
			_title.text = TextLanguage.GetText("DufeShop");
			_itemRefreshTime.text = TextLanguage.GetText("ItemRefreshTime");
			_refresh.text = TextLanguage.GetText("Refresh");

			// The loop counts are fixed: two gear and item slots, and four buy buttons.
			for (int i = 0; i < 2; ++i)
			{
				_gambleGear[i].text = TextLanguage.GetText("GambleGear");
				_gambleGearPrice[i].text = _gearPrice.ToString();


				_gambleItem[i].text = TextLanguage.GetText("GambleItem");
				_gambleItemPrice[i].text = _itemPrice.ToString();
			}

			_openGold.text = TextLanguage.GetText("GoldOpen");
			_openGoldPrice.text = _lockOpenPrice.ToString();

			for (int i=0; i<4; ++i) {
				_buy[i].text = TextLanguage.GetText("Buy");
			}
        }

		void ResetGUIState()
		{
			GambleSystem gambleSystem = GambleSystem.instance;
			// The saved lock: once opened for gold, the second gear and item slots show as
			// LockButton leaves them.
			_lockBox.SetActive(gambleSystem.isLock);
			// Only the second slot of each kind depends on the lock; the first slots are never
			// toggled here.
			foreach (GameObject contain in new[] { _gambleGearContain[1], _gambleItemContain[1] })
			{
				contain.SetActive(!gambleSystem.isLock);
				if (!gambleSystem.isLock)
					contain.transform.parent.GetComponent<UISprite>().color = Color.white;
			}
		}

		/// <summary>
		/// Both refresh-time setters format the hour and minute into the localized template, but
		/// only this one also resyncs the lock GUI.
		/// </summary>
		public void SetRefreshTimeAndGUI(System.DateTime time){
			_refreshTime.text = string.Format(TextLanguage.GetText("ShopTodayRefreshTime"), 
				time.Hour.ToString(), time.Minute.ToString());
			ResetGUIState();
		}

		public void SetInitRefreshTimeGUI(System.DateTime time){
			_refreshTime.text = string.Format(TextLanguage.GetText("ShopTodayRefreshTime"),
				time.Hour.ToString(), time.Minute.ToString());
		}

		public override void Enter()
		{
			// Pushing onto PopupManager is what lets Close be reached from there; BackButton pops
			// it again.
			PopupManager.getInstance.Push(this);
			gameObject.SetActive(true);
			SetLabel();

			SoundManager.instance.PlayBGMAndEffect(gameState);

			// With a null callback, only the refresh-time check runs and no purchase follows.
			GambleSystem.instance.CheckToRefreshTimeGamble(null);

		}

		public override void Exit()
		{
			gameObject.SetActive(false);
		}

		public override void Pause()
		{
			gameObject.SetActive(false);
		}

		public override void Resume()
		{
			gameObject.SetActive(true);
		}

		public void BackButton()
		{
			PopupManager.getInstance.Pop();
			SoundManager.instance.PlayOneShotGUI(SoundManager.instance._button);
			SwitchState(GameState.Main);
		}
		public void BuyGear(GameObject contain)
		{
			for (int i = 0; i < _gambleGearContain.Length; ++i)
			{
				if (_gambleGearContain[i] == contain)
				{
					_containIndex = i;
					// The purchase waits for confirmation; the callback runs GambleSystem's
					// refresh check and passes GamebleSystemInitToBuyGear as the step that follows
					// it.
					MessageBox.instance.YesNoPopup(TextLanguage.GetText("YouBuyThis"), TextLanguage.GetText("Cancel"), TextLanguage.GetText("Identify"), null, () => 
					{
						GambleSystem.instance.CheckToRefreshTimeGamble(GamebleSystemInitToBuyGear);
					}, NGUIText.Alignment.Left, 25, "icon_exclamation");
					// The method returns after the first match. A container not in the array does
					// nothing.
					return;
				}
			}
		}

		void GamebleSystemInitToBuyGear(){
			MoneySystem moneySystem = MoneySystem.instance;
			// The jewel balance is checked before charging. If it is short, nothing is charged and
			// the popup offers the jewel exchange instead.
			if (moneySystem.GetMoney(MoneyKind.Jewel) >= _gearPrice)
			{
				moneySystem.ConsumeMoney(MoneyKind.Jewel, _gearPrice);
				// The plane arrives through FinishBuyGear. The daily-mission count goes up right
				// after the charge and does not wait for that callback.
				GambleSystem.instance.OpenGearGamble(_containIndex, FinishBuyGear);
				DailyMissionSystem.instance.dailyMission.AddOpenLuckyGear(1);
			}
			else
			{
				MessageBox.instance.YesNoPopup(TextLanguage.GetText("JewelErrorMessage"), TextLanguage.GetText("Identify"), TextLanguage.GetText("AddJewel"), null,
											   ShopAddJewel, NGUIText.Alignment.Left, 25, "icon_exclamation");
			}
		}

		void ShopAddJewel()
		{
			StateMainGUI.instance._shopExchange.ShowExchangeGUI(ExchangeUnitKind.Jewel, null);
		}

		public void BuyItem(GameObject contain)
		{
			for (int i = 0; i < _gambleItemContain.Length; ++i)
			{
				if (_gambleItemContain[i] == contain)
				{
					_containIndex = i;
					MessageBox.instance.YesNoPopup(TextLanguage.GetText("YouBuyThis"), TextLanguage.GetText("Cancel"), TextLanguage.GetText("Identify"), null, () => 
					{
						GambleSystem.instance.CheckToRefreshTimeGamble(GambleSystemInitToBuyItem);
					}, NGUIText.Alignment.Left, 25, "icon_exclamation");
					return;
				}
			}
		}

		void GambleSystemInitToBuyItem(){
			MoneySystem moneySystem = MoneySystem.instance;
			if (moneySystem.GetMoney(MoneyKind.Gold) >= _itemPrice)
			{
				moneySystem.ConsumeMoney(MoneyKind.Gold, _itemPrice);
				// Same flow as the gear purchase but in gold; FinishBuyItem receives the item kind
				// and count, and no daily-mission count is added.
				GambleSystem.instance.OpenItemGamble(_containIndex, FinishBuyItem);
			}
			else
			{
				MessageBox.instance.YesNoPopup(TextLanguage.GetText("GoldErrorMessage"), TextLanguage.GetText("Identify"), TextLanguage.GetText("AddGold"), null,
											   ShopAddGlod, NGUIText.Alignment.Left, 25, "icon_exclamation");
			}
		}

		void ShopAddGlod()
		{
			StateMainGUI.instance._shopExchange.ShowExchangeGUI(ExchangeUnitKind.Gold, null);
		}

		public void LockButton()
		{
			// Opening the lock needs player level 35, and the same 35 is formatted into the
			// warning text.
			if (PlayerLevelExpData.instance.level < 35){
				MessageBox.instance.YesNoPopup(string.Format(TextLanguage.GetText("MsgPlayerLevelShort"), 35), string.Empty, TextLanguage.GetText("Identify"), null, null, NGUIText.Alignment.Left, 25, "icon_exclamation");
				return;
			}
			
			MessageBox.instance.YesNoPopup(TextLanguage.GetText("LockOffMessage"), TextLanguage.GetText("Cancel"), TextLanguage.GetText("Identify"), null, () =>
			{
				MoneySystem moneySystem = MoneySystem.instance;

				if (moneySystem.GetMoney(MoneyKind.Gold) >= _lockOpenPrice)
				{
					SoundManager.instance.PlayOneShotGUI(SoundManager.instance._shopGoldOpen);

					moneySystem.ConsumeMoney(MoneyKind.Gold, _lockOpenPrice);
					// The unlock is stored on GambleSystem so that ResetGUIState shows the same
					// state later; the lines below update the current view directly.
					GambleSystem.instance.isLock = false;
					_lockBox.SetActive(false);
					_gambleGearContain[1].SetActive(true);
					_gambleItemContain[1].SetActive(true);
					_gambleGearContain[1].transform.parent.GetComponent<UISprite>().color = Color.white;
					_gambleItemContain[1].transform.parent.GetComponent<UISprite>().color = Color.white;
				}
				else
				{
					MessageBox.instance.YesNoPopup(TextLanguage.GetText("GoldErrorMessage"), string.Empty, TextLanguage.GetText("Identify"), null, null, NGUIText.Alignment.Left, 25, "icon_exclamation");
				}

			}, NGUIText.Alignment.Left, 25, "icon_exclamation");
		}

		public void RefreshButton()
		{
			int price = _defaultRefreshPrice;
			GambleSystem gambleSystem = GambleSystem.instance;
			// The price is doubled once per refresh already made: a refreshCount of 3 gives 1 → 2
			// → 4 → 8 jewels. The closure captures the value computed at the moment of the press.
			if (gambleSystem.refreshCount > 0)
			{
				for (int i=0; i<gambleSystem.refreshCount;++i)
				{
					price *= 2;
				}
			}
			// The confirmation text shows both the computed price and GambleSystem.gearOpenCount.
			MessageBox.instance.YesNoPopup(string.Format(TextLanguage.GetText("RefreshMessage"), price, GambleSystem.instance.gearOpenCount), TextLanguage.GetText("Cancel"), TextLanguage.GetText("Identify"), null, () => {
				MoneySystem moneySystem = MoneySystem.instance;

				if (moneySystem.GetMoney(MoneyKind.Jewel) >= price)
				{
					moneySystem.ConsumeMoney(MoneyKind.Jewel, price);
					GambleSystem.instance.Refresh();
					// ResetGUIState runs after Refresh so the slot visibility matches
					// GambleSystem's lock flag again.
					ResetGUIState();
				}
				else
				{
					MessageBox.instance.YesNoPopup(TextLanguage.GetText("JewelErrorMessage"), string.Empty, TextLanguage.GetText("Identify"), null, null, NGUIText.Alignment.Left, 25, "icon_exclamation");
				}

			}, NGUIText.Alignment.Left, 25, "icon_exclamation");
		}

		void FinishBuyGear(PlaneInfo planeInfo)
		{
			GambleSystem gambleSystem = GambleSystem.instance;
			
			// The plane goes into the inventory before the result panel shows it.
			PlaneInventory.instance.AddPlane(planeInfo);

			_gambleResultGUI.SetGearResult(planeInfo);
		}

		void FinishBuyItem(ItemKind itemKind, int count)
		{
			GambleSystem gambleSystem = GambleSystem.instance;

			// The gamble reports the older ItemKind, which is converted to NewItemKind for both
			// the inventory and the result panel.
			ItemManager.instance.AddItemCount(Calculator.ToNewItemKind(itemKind), count);

			_gambleResultGUI.SetItemResult(Calculator.ToNewItemKind(itemKind), count);
		}
    }
}
