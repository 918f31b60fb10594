using UnityEngine;

/// <summary>
/// Item select view.
/// </summary>
public class ItemSelectView : MonoBehaviour {
	
	public UILabel _itmeChoice;
	public UILabel _choiceCount;
	public ItemInfoPopupGUI _itemInfoPopup;
	
	public void OnEnable()
	{
		_itmeChoice.text = TextLanguage.GetText("ItemChoice");
		_choiceCount.text = "0";
		if(_itemInfoPopup.gameObject.activeSelf)
		{
			_itemInfoPopup.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Choices the item.
	/// Item Button에 붙어있는 이벤트 함수
	/// </summary>
	/// <param name="itemButton">선택된 아이템 버튼.</param>
	public void ChoiceItem(ItemChoiceButton itemButton)
	{
		int itemCount = ItemManager.instance.GetItemCount(itemButton._itemKind);
		// The buy popup opens only when none are owned.
		if(itemCount == 0)//<--아이템 보유수가 0이라면 구매 GUI popup
		{
			_itemInfoPopup.ShowGUI(itemButton);
			return;
		}
		else
		{
			// Owning at least one item closes any open buy popup before toggling the selection.
			_itemInfoPopup.Close();
			
			ItemManager itemMgr = ItemManager.instance;
			bool activeState = itemMgr.SelectItem(itemButton._itemKind);
			itemButton._choiceGUI.SetActive(activeState);
			if(activeState)
			{
				SoundManager.instance.PlayOneShotGUI(SoundManager.instance._button);
			}
			_choiceCount.text = itemMgr.selectItems.Count.ToString();
		}
	}
}
