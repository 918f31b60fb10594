/*
 * Pages a list of PlaneInfo into bundles of up to _bundleCellMaxCount cells and keeps at most
 * three alive: the bundle before, at and after the drag camera's position. CreateBunldeCell or
 * Sort fill and order _planeList, compute the scroll direction and bundle length, then build the
 * current and next bundles over two frames. Update watches the camera each frame and slides this
 * window, building one bundle and destroying the one that falls out. The static
 * _planeListScrollView exposes the last awakened instance to cells and sort controls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlaneListScrollView : MonoBehaviour {
	
	public int _bundleCellMaxCount = 10;
	
	public static PlaneListScrollView _planeListScrollView;
	
	private Transform _camTrans;
	
	public UIDraggableCamera _dragCam;
	
	public GameObject _cellPrefab;
	
	public int _sortDirCellSize;
	
	public UITable _table;
	
	public CellBundle _beforeBundle;
	
	public CellBundle _currentBundle;
	
	public CellBundle _nextBundle;
	
	private int _bundleSortDirSize;
	
	private int _currentBundleIndex = 0;
	
	private Vector3 _cellSortDir;
	
	private PlaneCell _currentChoicePlaneCell;
	
	private int _currentPlaneIndex;
	
	public static EventCall changePlane;
	

	private List<PlaneInfo> _planeList = new List<PlaneInfo>();

	void Awake()
	{

		_planeListScrollView = this;
	}
	
	public void SortToCreateBunldeCell()
	{
		_currentPlaneIndex = _planeList.IndexOf(PlaneInventory.instance.currentPlaneInfo);
		
		_camTrans = _dragCam.transform;
		
		// This compares the direction left by the previous call; it is zero on the first call, so
		// the camera is moved to (0,-165,0) then.
		if(_cellSortDir == Vector3.right){}
		else{
			_camTrans.localPosition = new Vector3(0,-165f,0);
		}
		
		// Length of one bundle along the scroll axis; for example, a cell size of 100 and 10 cells
		// give 1000.
		_bundleSortDirSize = _sortDirCellSize * _bundleCellMaxCount;
		
		// A scale of (1,0) gives Vector3.right, which is horizontal paging; a scale of (0,1) gives
		// (0,-1,0), which Update treats as vertical.
		_cellSortDir = new Vector3(Mathf.Clamp(_dragCam.scale.x, 0f, 1f), Mathf.Clamp(-_dragCam.scale.y, -1f, 0f), 0f);
		
		StartCoroutine(StartCreateBundles());
	}
	
	public void CreateBunldeCell(Dictionary<int,PlaneInfo> planeList)
	{
		
		_planeList.Clear();
		
		IEnumerator<KeyValuePair<int,PlaneInfo>> p = planeList.GetEnumerator();
		
		while(p.MoveNext())
		{
			_planeList.Add(p.Current.Value);
		}
		
		_currentPlaneIndex = _planeList.IndexOf(PlaneInventory.instance.currentPlaneInfo);
		
		_camTrans = _dragCam.transform;
		
		if(_cellSortDir == Vector3.right){}
		else{
			_camTrans.localPosition = new Vector3(0,-165f,0);
		}
		
		_bundleSortDirSize = _sortDirCellSize * _bundleCellMaxCount;
		
		_cellSortDir = new Vector3(Mathf.Clamp(_dragCam.scale.x, 0f, 1f), Mathf.Clamp(-_dragCam.scale.y, -1f, 0f), 0f);
		
		StartCoroutine(StartCreateBundles());
	}
	
	/// <summary>
	/// Clears the before slot and builds the current and next bundles one frame apart, starting
	/// from whatever _currentBundleIndex already holds.
	/// </summary>
	private IEnumerator StartCreateBundles()
	{
		_beforeBundle = null;
		yield return null;
		_currentBundle = CreateIndexToBundle(_currentBundleIndex);
		yield return null;
		_nextBundle = CreateIndexToBundle(_currentBundleIndex+1);
	}
	
	void Update()
	{
		
		if(_cellSortDir == Vector3.right)
		{
			Vector3 campos = _camTrans.localPosition;
			
			// The cast binds to campos.x before the integer division, so with a bundle length of
			// 1000 a camera x of 2500 gives bundle 2, and any x from -999 to 999 gives 0.
			int bundleIndex = (int)campos.x / _bundleSortDirSize;
			
			// Moving forward destroys the before bundle and shifts the window back by one, so only
			// the new next bundle is built.
			if(bundleIndex > _currentBundleIndex)
			{
				_currentBundleIndex = bundleIndex;
				
				if(_beforeBundle) Destroy(_beforeBundle.gameObject);
				
				_beforeBundle = _currentBundle;
				
				_currentBundle = _nextBundle;
				
				_nextBundle = CreateIndexToBundle(_currentBundleIndex+1);
			}
			else if(bundleIndex < _currentBundleIndex)
			{
				// Moving backward mirrors this: the next bundle is destroyed and only the new
				// before bundle is built.
				_currentBundleIndex = bundleIndex;
				
				if(_nextBundle) Destroy(_nextBundle.gameObject);
				
				_nextBundle = _currentBundle;
				
				_currentBundle = _beforeBundle;
				
				_beforeBundle = CreateIndexToBundle(_currentBundleIndex-1);
				
			}	
		}
		else
		{
			// The camera moves into negative y, so y is negated first; a y of -1500 with length
			// 1000 gives bundle 1.
			int bundleIndex = -(int)_camTrans.localPosition.y / _bundleSortDirSize;
			if(bundleIndex > _currentBundleIndex)
			{
				_currentBundleIndex = bundleIndex;
				
				if(_beforeBundle) Destroy(_beforeBundle.gameObject);
				

				_beforeBundle = _currentBundle;
				
				_currentBundle = _nextBundle;
				
				_nextBundle = CreateIndexToBundle(_currentBundleIndex+1);
			}
			else if(bundleIndex < _currentBundleIndex)
			{
				_currentBundleIndex = bundleIndex;
				

				if(_nextBundle) Destroy(_nextBundle.gameObject);
				
				_nextBundle = _currentBundle;
				
				_currentBundle = _beforeBundle;
				
				_beforeBundle = CreateIndexToBundle(_currentBundleIndex-1);
				
				
			}
		}
	}
	
	private CellBundle CreateIndexToBundle(int index)
	{
		// Negative indexes and indexes past the end of the list produce no bundle, so the window
		// holds null at either edge.
		if(index < 0) return null;
		
		int count = GetIndexToBundleCellCount(index);
		
		// A count of zero still creates an empty bundle; only a negative count is rejected.
		if(count < 0) return null;
		
		CellBundle bundle = CellBundle.InstantiateBundle(gameObject.layer);
		
		bundle.CreateCells(_cellPrefab,index,_dragCam,GetIndexToBundleCellCount(index),_sortDirCellSize,_bundleCellMaxCount,_table,_cellSortDir,_planeList,true);

		
		return bundle;
	}
	
	private int GetIndexToBundleCellCount(int index)
	{
		// Planes left from this bundle's start: with 23 planes and 10 per bundle, index 0 gives 23
		// and returns 10, index 2 returns 3, and index 3 returns -7 unchanged.
		int planeCount = _planeList.Count - _bundleCellMaxCount * index ;

		if(planeCount / _bundleCellMaxCount > 0)
		{
			return _bundleCellMaxCount;
		}
		else
		{
			return planeCount;
		}
	}
	
	public List<PlaneInfo> planeList{
		get{return _planeList;}
	}
	
	public Vector3 sortDir{
		get{return _cellSortDir;}
	}
	
	public PlaneCell currentChoicePlaneCell{
		get{return _currentChoicePlaneCell;}
		// The value is dereferenced, so it must not be null; the previous cell's overlay is
		// switched off first, so only one shows.
		set{
			if (_currentChoicePlaneCell != null){
				_currentChoicePlaneCell._choiceGUI.SetActive(false);
			}
			_currentChoicePlaneCell = value;
			_currentChoicePlaneCell._choiceGUI.SetActive(true);
			
			// The inventory's current plane changes before changePlane fires, so listeners read
			// the new choice.
			PlaneInventory.instance.currentPlaneInfo = _currentChoicePlaneCell.planeInfo;
			
			if(changePlane != null) changePlane();
			
			_currentPlaneIndex = _planeList.IndexOf(value.planeInfo);
		}
	}
	
	public CellBundle beforeBundle{
		get{return _beforeBundle;}
	}
	
	public CellBundle currentBundle{
		get{return _currentBundle;}
	}
	
	public CellBundle nextBundle{
		get{return _nextBundle;}
	}
	
	public void Sort(SortKind kind)
	{
		// All live bundles are destroyed, and SortToCreateBunldeCell at the end rebuilds them from
		// the new order.
		if(_beforeBundle != null) Destroy(_beforeBundle.gameObject);
	
		if(_currentBundle != null) Destroy(_currentBundle.gameObject);
	
		if(_nextBundle != null) Destroy(_nextBundle.gameObject);
		
		switch(kind)
		{
		case SortKind.GradeSort :
		
			// Bubble sort in descending key order; because it swaps only on strictly less, planes
			// with equal keys keep their previous order.
			for(int i = _planeList.Count; i > 1; i--)
			{
				for(int y = 1 ; y < i; y++)
				{
					if(_planeList[y-1].gearGrade < _planeList[y].gearGrade)
					{
						PlaneInfo temp = _planeList[y-1];
						
						_planeList[y-1] = _planeList[y];
					
						_planeList[y] = temp;
					}
				}
			}
		
		break;
		case SortKind.ClassSort :
		
			for(int i = _planeList.Count; i > 1; i--)
			{
				for(int y = 1 ; y < i; y++)
				{
					if(_planeList[y-1].gearClass < _planeList[y].gearClass)
					{
						PlaneInfo temp = _planeList[y-1];
						
						_planeList[y-1] = _planeList[y];
					
						_planeList[y] = temp;
					}
				}
			}
		
		break;
		case SortKind.AssembleSort :
		
			for(int i = _planeList.Count; i > 1; i--)
			{
				for(int y = 1 ; y < i; y++)
				{
					if(_planeList[y-1].assembleCount < _planeList[y].assembleCount)
					{
						PlaneInfo temp = _planeList[y-1];
						
						_planeList[y-1] = _planeList[y];
					
						_planeList[y] = temp;
					}
				}
			}
		
		break;
		// LevelSort orders by totalWorkmanship.
		case SortKind.LevelSort :
		
			for(int i = _planeList.Count; i > 1; i--)
			{
				for(int y = 1 ; y < i; y++)
				{
					if(_planeList[y-1].totalWorkmanship < _planeList[y].totalWorkmanship)
					{
						PlaneInfo temp = _planeList[y-1];
						
						_planeList[y-1] = _planeList[y];
					
						_planeList[y] = temp;
					}
				}
			}
		
		break;
		}
	
		SortToCreateBunldeCell();
	}
	
	public int currentPlaneIndex{
		get{return _currentPlaneIndex;}
		set{_currentPlaneIndex = value;}
	}
}
