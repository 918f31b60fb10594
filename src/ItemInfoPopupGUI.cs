/*
 * Popup describing an item and buying one unit of it for gold. ShowGUI pushes the popup and fills
 * the name, price, explanation and icon from the clicked ItemChoiceButton. BuyItem hides the plane
 * list while a confirmation or shortage box is open and restores it when that box closes.
 */
using UnityEngine;
using DuelX;

/// <summary>
/// Item info popup.
/// </summary>
public class ItemInfoPopupGUI : MonoBehaviour , IPopup{
	
	public UISprite _itemImage;
	public UILabel _itemName;
	
	public UILabel _goldPrice;
	public UILabel _itemExplanation;
	
	public UILabel _itemBuy;
	
	public UISprite _timeIcon;
	
	ItemChoiceButton _itemButton;

    public IPopup getInstance()
    {
        return this;
    }
	
	/// <summary>
	/// Shows the GUI.
	/// </summary>
	/// <param name="itemButton">이벤트를 처리한 버튼.</param>
	public void ShowGUI(ItemChoiceButton itemButton)
	{
        PopupManager.getInstance.Push(this);

		SoundManager.instance.PlayOneShotGUI(SoundManager.instance._popupView);
		

		_itemBuy.text = TextLanguage.GetText("ItemBuy");
		
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		
		_itemButton = itemButton;
		
		NewItemKind kind = _itemButton._itemKind;
		_itemName.text = TextLanguage.GetText(kind.ToString());
		_goldPrice.text = ItemManager.instance.GetItemPrice(kind).ToString();
		_itemExplanation.text = TextLanguage.GetText(kind.ToString()+"Exp");
		
		// Kind names longer than nine characters get the workmanship icon and shorter ones the exp
		// icon.
		_timeIcon.spriteName = string.Format("item_{0}",(kind.ToString().Length > 9 ? "WorkmanshipItem":"ExpItem"));
		
		_itemBuy.text = TextLanguage.GetText("ItemBuy");
	}
	
	/// <summary>
	/// Close this instance.
	/// Close 버튼.
	/// </summary>
	public void Close()
	{
        PopupManager.getInstance.Pop();
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Buys the item.
	/// BuyButton
	/// </summary>
	public void BuyItem()
	{
		MoneySystem moneySystem = MoneySystem.instance;
		ItemManager itemMgr = ItemManager.instance;
		NewItemKind itemKind = _itemButton._itemKind;
		if(moneySystem.GetMoney(MoneyKind.Gold) >= itemMgr.GetItemPrice(itemKind))
		{
			if(PlaneListScrollView._planeListScrollView != null)
			{
				PlaneListScrollView._planeListScrollView.gameObject.SetActive(false);
			}
			MessageBox.instance.YesNoPopup(TextLanguage.GetText("YouBuyThis"), TextLanguage.GetText("Cancel"), TextLanguage.GetText("Identify"), 
			                               ClosePopup, ()=>{
					// The price is read again at confirm time; then one unit is added and the
					// originating button refreshed so its count and colour update.
					moneySystem.ConsumeMoney(MoneyKind.Gold,itemMgr.GetItemPrice(itemKind));
					itemMgr.AddItemCount(itemKind,1);
					_itemButton.SetGUI();
					ClosePopup();
				});
		}
		else
		{
			if(PlaneListScrollView._planeListScrollView!=null)
			{
				PlaneListScrollView._planeListScrollView.gameObject.SetActive(false);
			}
			MessageBox.instance.YesNoPopup(TextLanguage.GetText("GoldErrorMessage"), TextLanguage.GetText("Identify"), TextLanguage.GetText("AddGold"), 
			                               ClosePopup, GoldAddShop);
		}
	}
	
	void ClosePopup()
	{
		if(PlaneListScrollView._planeListScrollView != null)
		{
			PlaneListScrollView._planeListScrollView.gameObject.SetActive(true);
		}
	}
	
	void GoldAddShop()
	{
		// When the exchange shop closes, the plane list is shown again and the current state
		// resumed.
		StateMainGUI.instance._shopExchange.ShowExchangeGUI(ExchangeUnitKind.Gold, () => {
				if(PlaneListScrollView._planeListScrollView != null) {
					PlaneListScrollView._planeListScrollView.gameObject.SetActive(true);
				}
			StateBase.currentState.Resume();
			});
	}
}
