/*
 * Fills a scrollable grid with one InviteCell per invitable friend not yet recorded as invited,
 * and on close calls the callback before destroying itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class InviteListGUI : MonoBehaviour {
	
	EventCall callback;
	
	public UIScrollView _scrollView;
	public UIGrid _grid;
	public UILabel _titleLabel;
	
	public void ShowInviteGUI(EventCall closeCallback)
	{
		callback = closeCallback;
		
		_titleLabel.text = TextLanguage.GetText("Invite");
		
		List<FacebookProfile> profileList = FacebookSystem.facebook.invitableFriends;
		if(profileList.Count > 0)
		{
			InviteManager invMgr = InviteManager.instance;
			GameObject cellPrefab = Resources.Load<GameObject>("Prefab/GUI/InviteCell");
			// Walks the list from the end; the Vector3.up*i positions are replaced when the grid
			// repositions.
			for(int i = profileList.Count-1; i>=0; i--)
			{
				if(!invMgr.CheckIsInviteID(profileList[i].id))
				{
					GameObject cellObj = Instantiate(cellPrefab);
					cellObj.GetComponent<InviteCell>().SetInviteCell(profileList[i]);
					
					Transform cellTrans = cellObj.transform;
					cellTrans.parent = _grid.transform;
					cellTrans.localScale = Vector3.one;
					cellTrans.localPosition = Vector3.up*i;
				}
			}
			
			_grid.Reposition();
			_scrollView.ResetPosition();
		}
	}
	
	public void RemoveCell(InviteCell cell)
	{
		Destroy(cell.gameObject);
		// Removal defers the layout via repositionNow.
		_grid.repositionNow=true;
		_scrollView.ResetPosition();
	}
	
	
	public void Close()
	{
		// Called without a null check, so ShowInviteGUI must have set a callback.
		callback();
		Destroy(gameObject);
	}
}
