/*
 * Refreshes an item button from ItemManager: the count turns red at zero and white otherwise, and
 * the choice overlay shows whether the item is selected.
 */
using UnityEngine;

public class ItemChoiceButton : MonoBehaviour {
	
	public NewItemKind _itemKind;
	public UILabel _itemCountLabel;
	public GameObject _choiceGUI;
	
	public void SetGUI()
	{
		int itemCount = ItemManager.instance.GetItemCount(_itemKind);
		if(itemCount > 0)
		{
			_itemCountLabel.color = Color.white;
		}
		else
		{
			_itemCountLabel.color = Color.red;
		}
		
		_itemCountLabel.text = string.Format("{0}",itemCount);
		
		_choiceGUI.SetActive(ItemManager.instance.selectItems.Contains(_itemKind));
	}
}
