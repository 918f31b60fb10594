/*
 * Sets the gear choice label and routes the sort popup's event to the list's Sort, passing the
 * popup's chosen kind.
 */
using UnityEngine;

public class PlaneListViewGUI : MonoBehaviour {

	public UILabel _gearChoiceText;
	
	public SortPopupGUI _sortPopupGUI;
	
	void Start()
	{
		_gearChoiceText.text = TextLanguage.GetText("GearChoice");
		
		_sortPopupGUI.sortEvent = new EventCall(Sort);
	}
	
	public void Sort()
	{
		if(PlaneListScrollView._planeListScrollView != null)
		PlaneListScrollView._planeListScrollView.Sort(_sortPopupGUI._sortKind);
	}
}
