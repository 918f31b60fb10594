/*
 * Shows a paged popup of the player's planes, taken from an inventory dictionary, and lets the
 * player pick one. ShowGearListGUI copies the inventory into _planeList, sorts it by the current
 * _sortKind and builds page one. Page changes and sort buttons rebuild the current page through
 * CreateTable, which destroys the previous cells via RemoveBundles before a coroutine instantiates
 * new ones. Clicking a cell passes its PlaneInfo to the select callback and closes the view. Close
 * pops the popup stack, restores the camera and fires the close callback once, then only hides the
 * view, which is a lazily created singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DuelX;

public class GearListView : MonoBehaviour , IPopup{
	
	/// <summary>
	/// Backing field for instance; Close only deactivates the object, so the same view is reused,
	/// while after DestroyGUI Unity's null comparison makes instance load a new one.
	/// </summary>
	public static GearListView _gearListView;

	/// <summary>
	/// Receives the chosen PlaneInfo; Close always clears it.
	/// </summary>
	EventPlaneInfoResult selectCallBack = null;
	/// <summary>
	/// Invoked by Close and then cleared.
	/// </summary>
	EventCall callback = null;
	
	//--------------------------------------
	PlaneCell[] _planeCells;
	public GameObject _cellPrefab;
	
	public UIGrid _uiGrid;
	
	/// <summary>
	/// Zero-based index of the page shown; SetPage receives one-based page numbers.
	/// </summary>
	public int _currentTableIndex;
	public int _tableWidthCellCount;
	public int _tableHeightCellCount;
		
	/// <summary>
	/// Working copy of the inventory values, reordered in place by Sort and cleared at each
	/// ShowGearListGUI.
	/// </summary>
	List<PlaneInfo> _planeList = new List<PlaneInfo>();
	/// <summary>
	/// Planes already chosen elsewhere; their cells are marked with SetChoiceState(true).
	/// </summary>
	List<PlaneInfo> _choicePlaneList;
	
	//--------------------------------------
	//--------> GUI
	[Header("Sort Button Label")]
	public UILabel _level;
	public UILabel _type;
	public UILabel _assemble;
	
	public GameObject _levelIcon;
	public GameObject _typeIcon;
	public GameObject _assembleIcon;

	public UIButton _levelBtn;
	public UIButton _typeBtn;
	public UIButton _assembleBtn;
	
	public PageScrollGUI _pageScrollGUI;
	
	/// <summary>
	/// Kept across shows, so reopening the view sorts by the last chosen kind.
	/// </summary>
	SortKind _sortKind = SortKind.LevelSort;

    public IPopup getInstance()
    {
        return this;
    }


	public static GearListView instance
	{
		get
		{
			if(_gearListView == null)
			{
				// On first access the prefab is loaded and parented beside StateMainGUI's object
				// with an identity local transform.
				GameObject listObj = Instantiate(Resources.Load<GameObject>("Prefab/GUI/GearListView"));
				_gearListView = listObj.GetComponent<GearListView>();
				listObj.transform.parent = StateMainGUI.instance.transform.parent;
				listObj.transform.localPosition = Vector3.zero;
				listObj.transform.localScale = Vector3.one;
				listObj.transform.localRotation= Quaternion.identity;		
			}
			
			return _gearListView;
		}
	}
	
	public void ShowGearListGUI(Dictionary<int,PlaneInfo> inventory,List<PlaneInfo> choiceedPlaneList, EventPlaneInfoResult selectFinishCallBack, EventCall closeCallback)
	{
        PopupManager.getInstance.Push(this);

        gameObject.SetActive(true);
        SoundManager.instance.PlayOneShotGUI(SoundManager.instance._popupView);
		CamControl.camControl.nguiCam.orthographic = true;
		_choicePlaneList = choiceedPlaneList;
		
		// A null argument leaves the stored callback unchanged instead of clearing it.
		if(selectFinishCallBack != null)
		{
			this.selectCallBack = selectFinishCallBack;
		}
		if(closeCallback!=null)
		{
			this.callback = closeCallback;
		}
		
		
		_assemble.text = TextLanguage.GetText("AssembleSort");
		_level.text = TextLanguage.GetText("LevelSort");
		_type.text = TextLanguage.GetText("TypeSort");
		_planeList.Clear();
		// Cells of a previous show are destroyed before the list is refilled.
		RemoveBundles();
		
		IEnumerator<KeyValuePair<int,PlaneInfo>> enumrator = inventory.GetEnumerator();
		while(enumrator.MoveNext())
		{
			_planeList.Add(enumrator.Current.Value);
		}
		
		
		AssembleManager asmMgr = AssembleManager.instance;
		
		// Sort must run before InitListGUISystem so page one is built from the sorted order.
		Sort(_sortKind);
		InitListGUISystem();
		// Page count is the ceiling of Count/9: 20 planes give 2 + 1 = 3 pages, 18 give exactly 2,
		// and zero planes give 0.
		_pageScrollGUI.SetPageList((_planeList.Count / 9) + ((_planeList.Count%9) == 0 ? 0:1), SetPage);
	}
	
	void SetPage(int page)
	{
		
		// Page is one-based; choosing the page already shown does nothing, so no cells are
		// rebuilt.
		if(_currentTableIndex != page-1)
		{
			_currentTableIndex = page-1;
			CreateTable(_currentTableIndex);				
		}
	}
	
	
	//--------------------------------------
	/// <summary>
	/// GUI
	/// </summary>
	//--------------------------------------

	/// <summary>
	/// 테이블 liebGUI 시스템 초기 셋팅
	/// </summary>
	void InitListGUISystem()
	{		
		_currentTableIndex = 0;
		CreateTable(_currentTableIndex);
	}
	
	void CreateTable(int index)
	{			
		// Old cells are removed before the index check, so a negative index leaves the grid empty.
		RemoveBundles();
		
		if(index < 0)
		{
			return;
		}
		
		int maxCount = _tableHeightCellCount*_tableWidthCellCount;//테이블1개에 들어가는 cell 개수
		int baseIndex = index*maxCount;
		// Example with a 3x3 table and 22 planes: index 2 gives baseIndex 18 and cellCount
		// Clamp(22-18,0,9)=4, covering planes 18 to 21; a page past the end clamps to 0 and builds
		// nothing.
		int cellCount = Mathf.Clamp(_planeList.Count - index*maxCount, 0, maxCount);
		if(cellCount > 0)
		{
			_planeCells = new PlaneCell[cellCount];
			// lastIndex is inclusive, hence the -1.
			StartCoroutine(CreateCells(_uiGrid,baseIndex,(baseIndex+cellCount)-1));
		}
	}
	
	
	/// <summary>
	/// Creates the cells.
	/// 셀을 만들어 테이블에 붙이는 부분
	/// </summary>
	/// <param name="table">매개체인 테이블.</param>
	/// <param name="startIndex">Start index.</param>
	/// <param name="lastIndex">Last index.</param>
	IEnumerator CreateCells (UIGrid table, int startIndex, int lastIndex) 
	{
		// The loading box stays up until the grid has been told to reposition, one frame later.
		MessageBox.instance.PlayLoadingBox(true);
		
		int cellIndex = 0;
		
		for (int i = startIndex; i <= lastIndex; i++) 
		{
			GameObject obj = Instantiate(_cellPrefab);
			Transform cellTrans = obj.transform;
			cellTrans.parent = table.transform;
			cellTrans.localScale = Vector3.one;
			// The x value is just the cell's ordinal; the grid's reposition later sets the final
			// layout.
			cellTrans.localPosition = new Vector3(cellIndex, -1024, 0);
			cellTrans.localRotation = Quaternion.identity;
			
			PlaneCell planeCell = obj.GetComponent<PlaneCell>();
			
			planeCell.SetPlaneCell(_planeList[i],null,true,false);
			
			if(_choicePlaneList.Contains(_planeList[i]))
			{
				planeCell.SetChoiceState(true);
			}
			
			// Clearing first drops any handlers carried by the prefab, so a click invokes only
			// SelectPlaneCell, with this cell as its argument.
			obj.GetComponent<UIButton>().onClick.Clear();
			EventDelegate.Parameter param = new EventDelegate.Parameter();
			param.obj = planeCell;
			param.expectedType = typeof(PlaneCell);
			EventDelegate buttonEvent = new EventDelegate(this,"SelectPlaneCell");
			buttonEvent.parameters[0] = param;
			EventDelegate.Add(obj.GetComponent<UIButton>().onClick,buttonEvent);
			
			// Stored by ordinal so RemoveBundles can destroy exactly this page's cells.
			_planeCells[cellIndex] = planeCell;
			cellIndex++;
		}
		
		yield return null;
		
		table.repositionNow = true;
		
		MessageBox.instance.PlayLoadingBox(false);
	}
	
	void RemoveBundles()
	{
		if(_planeCells != null && _planeCells.Length > 0)
		{
			for(int i=0; i < _planeCells.Length; i++)
			{
				if(_planeCells[i] != null)
				{
					Destroy(_planeCells[i].gameObject);					
				}
			}
		}
		// Nulling the array makes a repeated call do nothing.
		_planeCells = null;
	}

	public void SelectPlaneCell(PlaneCell planeCell)
	{
		// Cells whose choice overlay is active are ignored, so an already chosen plane cannot be
		// picked again.
		if(planeCell._choiceGUI.activeSelf)
		{
			return;
		}
		
		if(selectCallBack!=null)
		{
			// Runs before Close, which clears selectCallBack.
			selectCallBack(planeCell.planeInfo);
		}
		
		
		
		SoundManager.instance.PlayOneShotGUI(SoundManager.instance._choiceGear);
		
		Close();
	}
	
	public void Close()
	{
        PopupManager.getInstance.Pop();
		SoundManager.instance.PlayButtonSound();
		
		// Reverts the orthographic switch made by ShowGearListGUI.
		CamControl.camControl.nguiCam.orthographic = false;
		RemoveBundles();
		this.selectCallBack = null;
		if(callback != null)
		{
			callback();
			// Cleared after the call so the close callback fires at most once per show.
			callback = null;
		}
		gameObject.SetActive(false);
	}


	public void DestroyGUI() {
		Destroy(this.gameObject);
	}
	
	

	
	public void Sort(SortKind kind)
	{
		SetSortIcon(kind);
		// Each case is a descending bubble sort on one field; swapping only on strictly less keeps
		// equal entries in their relative order. Example by totalWorkmanship [3,7,7,1]: the first
		// pass swaps twice and yields [7,7,3,1].
		switch(kind)
		{
		case SortKind.GradeSort:
			for(int i = _planeList.Count; i > 1; i--)
			{ 
				for(int j = 1 ; j < i ; j++)
				{ 
					if(_planeList[j-1].gearGrade < _planeList[j].gearGrade)
					{
						PlaneInfo plane = _planeList[j-1];
						_planeList[j-1] = _planeList[j];
						_planeList[j] = plane;
					}
				}
			}
			break;
		case SortKind.ClassSort:
			for(int i = _planeList.Count; i > 1; i--)
			{ 
				for(int j = 1 ; j < i ; j++)
				{ 
					if(_planeList[j-1].gearClass < _planeList[j].gearClass)
					{
						PlaneInfo plane = _planeList[j-1];
						_planeList[j-1] = _planeList[j];
						_planeList[j] = plane;
					}
				}
			}
			break;
		case SortKind.AssembleSort:
			for(int i = _planeList.Count; i > 1; i--)
			{ 
				for(int j = 1 ; j < i ; j++)
				{ 
					if(_planeList[j-1].assembleCount < _planeList[j].assembleCount)
					{
						PlaneInfo plane = _planeList[j-1];
						_planeList[j-1] = _planeList[j];
						_planeList[j] = plane;
					}
				}
			}
			break;
		// LevelSort orders by totalWorkmanship.
		case SortKind.LevelSort:
			for(int i = _planeList.Count; i > 1; i--)
			{ 
				for(int j = 1 ; j < i ; j++)
				{ 
					if(_planeList[j-1].totalWorkmanship < _planeList[j].totalWorkmanship)
					{
							PlaneInfo plane = _planeList[j-1];
							_planeList[j-1] = _planeList[j];
							_planeList[j] = plane;
					}
				}
			}
			break;
		case SortKind.TypeSort:
			for(int i = _planeList.Count; i > 1; i--)
			{ 
				for(int j = 1 ; j < i ; j++)
				{ 
					if(_planeList[j-1].planeType < _planeList[j].planeType)
					{
						PlaneInfo plane = _planeList[j-1];
						_planeList[j-1] = _planeList[j];
						_planeList[j] = plane;
					}
				}
			}
			break;
			
		}
	}
	
	public void AssembleSort()
	{
		// Returns early on an empty list or when this kind is already active, so no sound plays
		// and nothing is rebuilt.
		if(_planeList.Count == 0 || _sortKind == SortKind.AssembleSort)
		{
			return;
		}
		SoundManager.instance.PlayButtonSound();	
		_sortKind = SortKind.AssembleSort;
		Sort(_sortKind);
		// Rebuilds the same page index with the new order rather than going back to page one.
		CreateTable(_currentTableIndex);
	}
	
	public void LevelSort()
	{
		if(_planeList.Count == 0 || _sortKind == SortKind.LevelSort)
		{
			return;
		}
		SoundManager.instance.PlayButtonSound();
		_sortKind = SortKind.LevelSort;
		Sort(_sortKind);
		CreateTable(_currentTableIndex);
	}
	public void TypeSort()
	{
		if(_planeList.Count == 0 || _sortKind == SortKind.TypeSort)
		{
			return;
		}
		
		SoundManager.instance.PlayButtonSound();		
		_sortKind = SortKind.TypeSort;
		Sort(_sortKind);
		CreateTable(_currentTableIndex);
	}
	
	//----------------------------------------
	// Set Sort Icon
	//----------------------------------------
	void SetSortIcon(SortKind sortKind)
	{
		// The active button is drawn full white with its icon shown, and the other two are dimmed
		// to half alpha; GradeSort and ClassSort match no case and leave the buttons as they were.
		switch(sortKind)
		{
		case SortKind.LevelSort:
			_typeBtn.defaultColor = new Color(1f,1f,1f,0.5f);
			_assembleBtn.defaultColor = new Color(1f,1f,1f,0.5f);
			_levelBtn.defaultColor = Color.white;
			_typeIcon.SetActive(false);
			_assembleIcon.SetActive(false);
			_levelIcon.SetActive(true);
			break;
		case SortKind.AssembleSort:
			_typeBtn.defaultColor = new Color(1f,1f,1f,0.5f);
			_assembleBtn.defaultColor = Color.white;
			_levelBtn.defaultColor = new Color(1f,1f,1f,0.5f);
			_typeIcon.SetActive(false);
			_assembleIcon.SetActive(true);
			_levelIcon.SetActive(false);
			break;
		case SortKind.TypeSort:
			_typeBtn.defaultColor = Color.white;
			_assembleBtn.defaultColor = new Color(1f,1f,1f,0.5f);
			_levelBtn.defaultColor = new Color(1f,1f,1f,0.5f);
			_typeIcon.SetActive(true);
			_assembleIcon.SetActive(false);
			_levelIcon.SetActive(false);
			break;
		}
	}
}
