/*
 * Keeps a grid of numbered page toggle buttons in step with a page count and reports the chosen
 * page through a callback. SetPageList resets the scroll bar and checks the first button. It then
 * destroys extra buttons from the end, or adds buttons from a prefab, and repositions the grid.
 * Each button's toggle change calls SetPage, which sets the label's opacity and, when checked,
 * calls back with the page number.
 */
using UnityEngine;

public class PageScrollGUI : MonoBehaviour {

	public UIGrid					_grid;
	public UIScrollBar				_scrollBar;

	EventSetIntValue callback;

	public void SetPageList(int pageCount, EventSetIntValue pageCallback)
	{
		callback = pageCallback;

		_scrollBar.value = 0f;

		var cells = _grid.GetChildList();
		if(cells.Count > 0)
			cells[0].GetComponent<UIToggle>().isChecked = true;

		if(cells.Count != pageCount)
		{
			if(cells.Count > pageCount)
			{
				// Extra buttons are removed from the end, so the remaining buttons keep labels
				// 1..pageCount.
				int subCount = cells.Count - pageCount;
				int cellIndex = cells.Count-1;
				while(subCount > 0)
				{
					Destroy(cells[cellIndex].gameObject);

					subCount--;
					cellIndex--;
				}
			}
			
			else
			{
				var prefab = Resources.Load<GameObject>("Prefab/GUI/PageNum");
				int addCount = pageCount - cells.Count;
				// New buttons continue numbering after the existing ones, e.g. 3 existing and
				// pageCount 5 creates pages 3 and 4, labelled "4" and "5".
				int page = cells.Count;
				while(addCount > 0)
				{
					CreatePageButton(prefab, page);

					addCount--;
					page++;
				}
			}
		}
		_grid.Reposition();
	}

	void CreatePageButton(GameObject prefab, int page)
	{
		var cell = Instantiate(prefab);
		
		var cellTransform = cell.transform;
		cellTransform.parent = _grid.transform;
		// A temporary spread along x; the grid's Reposition call lays the buttons out.
		cellTransform.localPosition = Vector3.right*page;
		cellTransform.localScale = Vector3.one;
		cellTransform.localRotation = Quaternion.identity;
		
		var toggle = cell.GetComponent<UIToggle>();
		var text = cell.GetComponent<UILabel>();
		
		if(page == 0)
		{
			toggle.startsActive = true;
		}

		// Labels are 1-based, and SetPage parses this text, so the callback gets 1 for the first
		// button.
		text.text = (page + 1).ToString();
		
		var labelParam = new EventDelegate.Parameter();
		labelParam.obj= text;
		labelParam.expectedType = typeof(UILabel);

		var toggleParam = new EventDelegate.Parameter();
		toggleParam.obj = toggle;
		toggleParam.expectedType = typeof(UIToggle);
		
		// Bound by method name to SetPage, with its two parameters filled in order by this
		// button's label and toggle, so SetPage's signature must keep matching.
		var del = new EventDelegate(this, "SetPage");
		del.parameters[0] = labelParam;
		del.parameters[1] = toggleParam;
		
		EventDelegate.Add(toggle.onChange, del);
	}

	public void SetPage(UILabel label, UIToggle toggle)
	{
		if(toggle.isChecked)
		{
			SoundManager.instance.PlayButtonSound();
			callback(int.Parse(label.text));
			// A checked page shows a fully opaque label, and an unchecked page is dimmed to half
			// alpha.
			label.color = Color.white;
		}
		
		else
		{
			label.color = new Color(1f, 1f, 1f, 0.5f);
		}
	}
}
