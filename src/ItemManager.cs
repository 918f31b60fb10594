/*
 * Keeps the player's consumable item counts, their fixed gold or jewel prices, and the items
 * chosen for the next play. Init and InitLocalAndCloudData each rebuild the nine-entry _itemsInfo
 * table from saved data. Both translate older ItemKind keys into NewItemKind keys and write a
 * converted ItemList back to the profile. After loading, the getters and the add, consume and
 * select methods work on _itemsInfo, and each changed count is pushed to Brasavel.Profile through
 * SetItem. Selected items are decremented only when ConsumePlayReadyItems runs.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Price and currency are fixed at construction; only the count changes afterwards.
/// </summary>
public class ItemInfo
{
	int _itemPrice;
	MoneyKind _moneyKind;
	int _itemCount;

	public ItemInfo(int itemPrice, MoneyKind moneyKind, int itemCount )
	{
		this._itemPrice = itemPrice;
		this._moneyKind = moneyKind;
		this._itemCount = itemCount;
	}

	public int price { get{return this._itemPrice;} }
	public MoneyKind moneyKind { get{return this._moneyKind;} }
	public int itemCount { get{return this._itemCount;} set{this._itemCount = value;} }
}
public class ItemManager : MonoBehaviour 
{
	private static ItemManager _instance;

	/// <summary>
	/// Holds nine entries after either init method; a lookup for a kind not loaded throws
	/// KeyNotFoundException.
	/// </summary>
	Dictionary<NewItemKind,ItemInfo> _itemsInfo = new Dictionary<NewItemKind, ItemInfo>();

	/// <summary>
	/// Filled only by Init, as a staging table for the counts read from json.
	/// </summary>
	Dictionary<NewItemKind, int> _itemCounts = new Dictionary<NewItemKind, int>();

	/// <summary>
	/// Items picked for the next play, without duplicates and capped by SelectItem at
	/// Content.SelectItemMaxCount.
	/// </summary>
	List<NewItemKind> _selectItems = new List<NewItemKind>();

	public static ItemManager instance
	{
		get
		{
			if(_instance == null)
			{ 
				_instance = (new GameObject("ItemInventory")).AddComponent<ItemManager>();
			}
			return _instance;
		}
	}

	public void Init(Dictionary<string,object> json)
	{
		this._itemCounts.Clear ();
		this._selectItems.Clear ();
		this._itemsInfo.Clear ();

		NewItemKind _itemKind = NewItemKind.Workmanship100;
		ItemKind _lastItemKind = ItemKind.WorkmanshipItem;
		// Walks both enums in step, so the i-th value after ItemKind.WorkmanshipItem is read into
		// the i-th value after NewItemKind.Workmanship100. The mapping therefore depends on both
		// enums' declaration order.
		for(int i = 0; i < 9; ++i)
		{
			if(json.ContainsKey(_lastItemKind.ToString()))
			{
				// JSON numbers arrive as long, hence the double cast.
				this._itemCounts[_itemKind] = (int)(long)json[_lastItemKind.ToString()];
			}
			else
			{
				this._itemCounts[_itemKind] = 0;
				// A missing key is saved to the server as "0" under the account from GAMEID, so
				// the next load finds it.
				JSONNetworkSystem.Instance.DataSet(_lastItemKind.ToString(),"0",json["GAMEID"].ToString());
			}
			_itemKind += 1;
			_lastItemKind += 1;
		}

		// Each lookup needs that kind to be among the nine filled above. Add would throw on a
		// duplicate key, which is why the table is cleared first.
		_itemsInfo.Add(NewItemKind.Workmanship50, new ItemInfo(30,MoneyKind.Gold,_itemCounts[NewItemKind.Workmanship50]));
		_itemsInfo.Add(NewItemKind.Workmanship70, new ItemInfo(50,MoneyKind.Gold,_itemCounts[NewItemKind.Workmanship70]));
		_itemsInfo.Add(NewItemKind.Workmanship100, new ItemInfo(100,MoneyKind.Gold,_itemCounts[NewItemKind.Workmanship100]));
		_itemsInfo.Add(NewItemKind.Workmanship200, new ItemInfo(200,MoneyKind.Gold,_itemCounts[NewItemKind.Workmanship200]));
		_itemsInfo.Add(NewItemKind.Exp50, new ItemInfo(30,MoneyKind.Gold,_itemCounts[NewItemKind.Exp50]));
		_itemsInfo.Add(NewItemKind.Exp70, new ItemInfo(50,MoneyKind.Gold,_itemCounts[NewItemKind.Exp70]));
		_itemsInfo.Add(NewItemKind.Exp100, new ItemInfo(100,MoneyKind.Gold,_itemCounts[NewItemKind.Exp100]));
		_itemsInfo.Add(NewItemKind.Exp200, new ItemInfo(200,MoneyKind.Gold,_itemCounts[NewItemKind.Exp200]));
		_itemsInfo.Add(NewItemKind.AssembleItem, new ItemInfo(100,MoneyKind.Jewel, _itemCounts[NewItemKind.AssembleItem]));

		_itemKind = NewItemKind.Workmanship100;
		Dictionary<string,object> _pro = new Dictionary<string,object> ();
		Dictionary<string,object> _itemList = new Dictionary<string,object> ();
		for(int i = 0; i < 9; ++i)
		{
			_itemList.Add(_itemKind.ToString(),_itemCounts[_itemKind]);
			_itemKind += 1;
		}
		_pro.Add("ItemList",_itemList);

		// Stored as {"ItemList":{kind name: count}}, the same shape InitLocalAndCloudData expects
		// under ItemList.
		Brasavel.Profile.instance.ItemList = Brasavel.MsJson.Serialize (_pro);
	}

	//translate
	public void InitLocalAndCloudData(Dictionary<string,object> db)
	{
		// Only the info table is reset here; _itemCounts and the current selection are left as
		// they were.
		this._itemsInfo.Clear ();

		Dictionary<string,object> _userItems = db ["ItemList"] as Dictionary<string,object>;

		// An HPItem key marks saved data that still uses old ItemKind names. It is converted to
		// NewItemKind names and saved back to the profile before the table is built.
		if(_userItems.ContainsKey(ItemKind.HPItem.ToString()))
		{
			ItemKind _lastItemKind = ItemKind.WorkmanshipItem;
			NewItemKind _itemKind = NewItemKind.Workmanship100;
			Dictionary<string,object> _pro = new Dictionary<string,object> ();
			Dictionary<string,object> _itemList = new Dictionary<string,object> ();
			for(int i = 0; i < 9; ++i)
			{
				_itemList.Add(_itemKind.ToString(),(int)(long)_userItems[_lastItemKind.ToString()]);
				_lastItemKind += 1;
				_itemKind += 1;
			}
			_pro.Add("ItemList",_itemList);
			
			Brasavel.Profile.instance.ItemList = Brasavel.MsJson.Serialize (_pro);

			// Old keys are mapped by name here, for example SPItem to Exp50 and HPItem to
			// Workmanship50, rather than by the positional walk above.
			_itemsInfo.Add(NewItemKind.Exp50, new ItemInfo(30,MoneyKind.Gold,(int)(long)_userItems[ItemKind.SPItem.ToString()]));
			_itemsInfo.Add(NewItemKind.Exp70, new ItemInfo(50,MoneyKind.Gold,(int)(long)_userItems[ItemKind.ImportItem.ToString()]));
			_itemsInfo.Add(NewItemKind.Exp100, new ItemInfo(100,MoneyKind.Gold,(int)(long)_userItems[ItemKind.ExpItem.ToString()]));
			_itemsInfo.Add(NewItemKind.Exp200, new ItemInfo(200,MoneyKind.Gold,(int)(long)_userItems[ItemKind.AttackSkillItem.ToString()]));
			_itemsInfo.Add(NewItemKind.Workmanship50, new ItemInfo(30,MoneyKind.Gold,(int)(long)_userItems[ItemKind.HPItem.ToString()]));
			_itemsInfo.Add(NewItemKind.Workmanship70, new ItemInfo(50,MoneyKind.Gold,(int)(long)_userItems[ItemKind.ShieldItem.ToString()]));
			_itemsInfo.Add(NewItemKind.Workmanship100, new ItemInfo(100,MoneyKind.Gold,(int)(long)_userItems[ItemKind.WorkmanshipItem.ToString()]));
			_itemsInfo.Add(NewItemKind.Workmanship200, new ItemInfo(200,MoneyKind.Gold,(int)(long)_userItems[ItemKind.DefenceSkillItem.ToString()]));
			_itemsInfo.Add(NewItemKind.AssembleItem, new ItemInfo(100,MoneyKind.Jewel, (int)(long)_userItems[ItemKind.AssembleItem.ToString()]));
		}
		else
		{
			// New-format data must hold all nine NewItemKind keys, or the indexer throws.
			_itemsInfo.Add(NewItemKind.Exp50, new ItemInfo(30,MoneyKind.Gold,(int)(long)_userItems[NewItemKind.Exp50.ToString()]));
			_itemsInfo.Add(NewItemKind.Exp70, new ItemInfo(50,MoneyKind.Gold,(int)(long)_userItems[NewItemKind.Exp70.ToString()]));
			_itemsInfo.Add(NewItemKind.Exp100, new ItemInfo(100,MoneyKind.Gold,(int)(long)_userItems[NewItemKind.Exp100.ToString()]));
			_itemsInfo.Add(NewItemKind.Exp200, new ItemInfo(200,MoneyKind.Gold,(int)(long)_userItems[NewItemKind.Exp200.ToString()]));
			_itemsInfo.Add(NewItemKind.Workmanship50, new ItemInfo(30,MoneyKind.Gold,(int)(long)_userItems[NewItemKind.Workmanship50.ToString()]));
			_itemsInfo.Add(NewItemKind.Workmanship70, new ItemInfo(50,MoneyKind.Gold,(int)(long)_userItems[NewItemKind.Workmanship70.ToString()]));
			_itemsInfo.Add(NewItemKind.Workmanship100, new ItemInfo(100,MoneyKind.Gold,(int)(long)_userItems[NewItemKind.Workmanship100.ToString()]));
			_itemsInfo.Add(NewItemKind.Workmanship200, new ItemInfo(200,MoneyKind.Gold,(int)(long)_userItems[NewItemKind.Workmanship200.ToString()]));
			_itemsInfo.Add(NewItemKind.AssembleItem, new ItemInfo(100,MoneyKind.Jewel, (int)(long)_userItems[NewItemKind.AssembleItem.ToString()]));
		}
	}

	public int GetItemCount(NewItemKind itemKind)
	{
		return this._itemsInfo [itemKind].itemCount;
	}

	public int GetItemPrice(NewItemKind itemKind)
	{
		return this._itemsInfo [itemKind].price;
	}

	public void AddItemCount(NewItemKind itemKind, int count)
	{
		// A negative count subtracts, and the new total is saved to the profile right away.
		this._itemsInfo [itemKind].itemCount += count;
		
		Brasavel.Profile.instance.SetItem (itemKind, _itemsInfo [itemKind].itemCount);
	}

	public void ConsumePlayReadyItems()
	{
		// Tutorial plays keep the selection and spend nothing.
		if(this._selectItems.Count == 0 || ScenarioManager.instance.currentScenarioInfo.scoreType == ScoreType.Tutorial)
			return;
		
		// Each selected kind loses exactly one unit. For example, with two kinds selected each
		// drops by one, then the list is emptied, so a repeat call spends nothing.
		for(int i=0 ; i<this._selectItems.Count ; ++i )
		{
			this._itemsInfo[this._selectItems[i]].itemCount -- ;
			Brasavel.Profile.instance.SetItem(this._selectItems[i] , this._itemsInfo[_selectItems[i]].itemCount );
		}
		this._selectItems.Clear ();
	}

	public void ConsumeItem(NewItemKind itemKind)
	{
		this._itemsInfo[itemKind].itemCount -- ;
		Brasavel.Profile.instance.SetItem(itemKind , this._itemsInfo[itemKind].itemCount);
	}

	public void InitSelectItem()
	{
		_selectItems.Clear ();
	}

	public bool SelectItem(NewItemKind itemKind)
	{
		// Selecting a kind that is already chosen toggles it off and reports false.
		if (_selectItems.Contains (itemKind)) 
		{
			_selectItems.Remove(itemKind);
			return false;
		}

		// A new kind is added only while there is room and the player owns at least one. If the
		// limit were 3 and three kinds were already chosen, a fourth returns false and stays
		// unselected.
		if (_selectItems.Count < Content.SelectItemMaxCount && _itemsInfo[itemKind].itemCount > 0) 
		{
			_selectItems.Add (itemKind);
			return true;
		}
		
		return false;
	}


	public List<NewItemKind> selectItems 
	{
		get
		{
			// The live list is returned, so a caller's changes alter the selection.
			return this._selectItems;
		}
	}
}
